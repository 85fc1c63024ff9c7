using System;
using Scope.Core;
using TMPro;
using UnityEngine;

namespace Scope.BundleLoader
{
	[RequireComponent(typeof(TextMeshPro))]
	[RequireComponent(typeof(Renderer))]
	public class Text3DVariableSubscriber : MonoBehaviour
	{
		public TextMeshPro Text { get; private set; } = null;
		public string TextTemplate { get; private set; } = null;

		/// <summary>
		/// Unsubscribes only once a template has been captured, which happens on the first
		/// SubscribeToVariables call.
		/// </summary>
		void OnDestroy()
		{
			// Only bothering to unsubscribe if we saw this Text3D
			// text actually had a variable in it (i.e. the text template was set)
			if (TextTemplate != null)
			{
				uiVariables?.Unsubscribe(this);
			}
		}

		public void SubscribeToVariables(IUIVariables uiVariables)
		{
			this.uiVariables = uiVariables;
			Text = GetComponent<TextMeshPro>();

			// The first text seen is kept as the template, so later resolved text never replaces
			// the variable placeholders.
			if (TextTemplate == null)
			{
				TextTemplate = Text.text;
			}

			uiVariables.Subscribe(
				TextTemplate,
				this,
				delegate (string resolved)
				{
					// Resolved text changes the size, so the layout and margins are computed again
					// each time.
					Text.text = resolved;
					Text3DBuilder.RecomputeLayout(Text);
				}
			);
		}

		private IUIVariables uiVariables = null;
	}
}
