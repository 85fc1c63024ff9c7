/*
 * Step UI action holding an integer inset id, set once at construction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
	public class PlayVideoAction : IStepUIAction
	{
		public int InsetId { get; }

		public PlayVideoAction(int insetId)
		{
			InsetId = insetId;
		}
	}
}
