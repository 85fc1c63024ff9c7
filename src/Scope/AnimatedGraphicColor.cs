/*
 * Applies an animated colour to the asset's UI Graphic, and does nothing when the asset has no
 * Graphic.
 */
using System;
using Scope.Publishing;

namespace Scope
{
	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedGraphicColor : AbstractAnimatedProperty<UnityEngine.Color>
	{
        protected override void Set(ScopeAsset asset, UnityEngine.Color value)
		{
			var graphic = asset.GetComponent<UnityEngine.UI.Graphic>();
			if (graphic != null) graphic.color = value;
		}
	}
}
