/*
 * Step UI action holding an integer inset id, set once at construction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
	public class PlayAudioAction : IStepUIAction
	{
		public int InsetId { get; }

		public PlayAudioAction( int insetId)
		{
			InsetId = insetId;
		}

	}
}
