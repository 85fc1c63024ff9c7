/*
 * Animated Vector3 property that writes its value to the asset's local scale.
 */
using System;
using UnityEngine;
using Scope.Publishing;

namespace Scope
{
	[Serializable]
	[WorkLinkPublishIncludeSuperClass]
	public class AnimatedScale : AnimatedPosition
	{
		protected override void Set(ScopeAsset asset, Vector3 value)
		{
			asset.transform.localScale = value;
		}
	}
}
