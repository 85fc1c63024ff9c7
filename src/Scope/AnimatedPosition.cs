/*
 * Defines Vector3-valued animated properties. Each one writes its value to a single transform
 * field of the asset: local position, or the RectTransform anchors, pivot, anchored position or
 * size delta.
 */
using System;
using UnityEngine;
using Scope.Publishing;

namespace Scope
{
	/// <summary>
	/// Common Vector3 base for the setters below and for AnimatedScale.
	/// </summary>
	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public abstract class AnimatedPosition : AbstractAnimatedProperty<Vector3>
	{
	}

	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedPos : AnimatedPosition
	{
		protected override void Set(ScopeAsset asset, Vector3 value)
		{
			asset.transform.localPosition = value;
		}
	}

	/// <summary>
	/// The RectTransform writers pass the Vector3 through an implicit Vector2 conversion, so z is
	/// discarded. The cast gives null on a plain Transform, so the asset must have a RectTransform.
	/// </summary>
	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedAnchorMin : AnimatedPosition
	{
		protected override void Set(ScopeAsset asset, Vector3 value)
		{
			(asset.transform as RectTransform).anchorMin = value;
		}
	}

	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedAnchorMax : AnimatedPosition
	{
		protected override void Set(ScopeAsset asset, Vector3 value)
		{
			(asset.transform as RectTransform).anchorMax = value;
		}
	}

	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedPivot : AnimatedPosition
	{
		protected override void Set(ScopeAsset asset, Vector3 value)
		{
			(asset.transform as RectTransform).pivot = value;
		}
	}

	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedAnchoredPosition : AnimatedPosition
	{
		protected override void Set(ScopeAsset asset, Vector3 value)
		{
			(asset.transform as RectTransform).anchoredPosition = value;
		}
	}

	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedSizeDelta : AnimatedPosition
	{
		protected override void Set(ScopeAsset asset, Vector3 value)
		{
			(asset.transform as RectTransform).sizeDelta = value;
		}
	}
}
