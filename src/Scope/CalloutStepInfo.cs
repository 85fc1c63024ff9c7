/*
 * Pairs a callout id with a visibility flag and finds the callout view whose model carries that
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scope.UI;

namespace Scope {
	public class CalloutStepInfo {
		public Guid ID { get; set; }
		public bool Visible { get; set; }
		public CalloutStepInfo() : this(Guid.Empty)
		{
		}
		public CalloutStepInfo(Guid id) {
			this.ID = id;
		}
		public BaseCalloutView FindTarget() {
			var views = BaseCalloutView.FindAll();
			return FindTarget(views);
		}
		public BaseCalloutView FindTarget(IEnumerable<BaseCalloutView> views) {
			// Views with a null Model never match; no match returns null.
			return views.Where(v => v.Model?.ID == this.ID).FirstOrDefault();
		}
	}
}
