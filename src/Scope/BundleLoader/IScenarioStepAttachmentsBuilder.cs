using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Builds the attachments of one step.
	/// </summary>
	public interface IScenarioStepAttachmentsBuilder
	{
		/// <summary>
		/// Builds and registers Attachments and their respective step link UIData.
		/// </summary>
		/// <param name="loadProgress">override; all nested subportions must use a weight</param>
		public Task Build(IEnumerable<AttachmentData> attachmentData, Guid stepId, float attachmentWeight, ILoadProgress loadProgress);
	}
}
