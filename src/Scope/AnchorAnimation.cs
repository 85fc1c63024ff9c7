/*
 * Animates a RectTransform's anchors and pivot by adding stored offsets, scaled by the animation
 * factor, to the current values. Offsets pass through Util.Round when set.
 */
using UnityEngine;
using Scope.Publishing;

namespace Scope
{
	[WorkLinkPublishIncludeSuperClass]
	public class AnchorAnimation : ScopeAnimation
	{
		[SerializeField]
		[WorkLinkPublish]
		private Vector3 deltaMin;

		[SerializeField]
		[WorkLinkPublish]
		private Vector3 deltaMax;

		[SerializeField]
		[WorkLinkPublish]
		private Vector3 pivot;

		public Vector3 DeltaMin
		{
			get { return deltaMin; }
			set { deltaMin = Util.Round(value); }
		}

		public Vector3 DeltaMax
		{
			get { return deltaMax; }
			set { deltaMax = Util.Round(value); }
		}

		public Vector3 Pivot
		{
			get { return pivot; }
			set { pivot = Util.Round(value); }
		}

		public override int Priority
		{
			get
			{
				return 1;
			}
		}

		protected override void PerformAnimation(float factor, float time)
		{
			rectTransform.anchorMin += new Vector2(deltaMin.x, deltaMin.y) * factor;
			rectTransform.anchorMax += new Vector2(deltaMax.x, deltaMax.y) * factor;
			rectTransform.pivot += new Vector2(pivot.x, pivot.y) * factor;
		}

		protected override void Init()
		{
			Name = "Anchor Change";
		}
	}
}
