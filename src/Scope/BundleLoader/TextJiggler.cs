using System;
using TMPro;
using UnityEngine;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Switches the text and renderer off and on shortly after a jiggle request so a newly computed
	/// margin takes effect on screen.
	/// </summary>
	[RequireComponent(typeof(TextMeshPro))]
	[RequireComponent(typeof(Renderer))]
	public class TextJiggler : MonoBehaviour
	{
		private TMP_Text text;
		private Renderer renderer;
		private bool hasJiggled;

		// The time we wait for things to *sortof* settle before jiggling
		private TimeSpan jiggleSettleTime = TimeSpan.FromMilliseconds(20);

		// Stores the time the jiggle was last requested.
		// When the object is enabled, a jiggle is requested again as well.
		private DateTime enableTime = DateTime.MinValue;

		public void TriggerJiggle()
		{
			hasJiggled = false;
			// Wall-clock time, so the 20 ms wait ignores Time.timeScale and can elapse within one
			// frame.
			enableTime = DateTime.Now;
		}

		void Update()
		{
			if (hasJiggled)
			{
				return;
			}

			// Toggle the text and its renderer off and on again.  This will
			// apply the computed margin and put us back in alignment.
			if (DateTime.Now - enableTime > jiggleSettleTime)
			{
				bool textEnabled = text.enabled;
				if (textEnabled)
				{
					text.enabled = false;
				}
				// Switched back on in the same frame; a renderer that was disabled stays disabled.
				if (renderer.enabled)
				{
					renderer.enabled = false;
					renderer.enabled = true;
				}
				if (textEnabled)
				{
					text.enabled = true;
				}

				hasJiggled = true;
			}
		}

		void OnEnable()
		{
			text = GetComponent<TMP_Text>();
			// Needs a MeshRenderer; RequireComponent only ensures some Renderer, so another kind
			// leaves this null.
			renderer = GetComponent<MeshRenderer>();
			TriggerJiggle();
		}
	}
}
