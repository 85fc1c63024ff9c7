/*
 * Holds the eight animated properties of a UI element, from anchors through rotation, scale and
 * Graphic colour. It exposes them to the base recorder through Properties.
 */
using UnityEngine;
using NCalc;
using Scope.Publishing;

namespace Scope
{
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[WorkLinkPublishIncludeSuperClass]
	public class RectTransformRecorder : AbstractRecorder
	{

		[SerializeField]
		[WorkLinkPublish]
		private AnimatedAnchorMin anchorMin = new AnimatedAnchorMin();

		[SerializeField]
		[WorkLinkPublish]  
		private AnimatedAnchorMax anchorMax = new AnimatedAnchorMax();

		[SerializeField]
		[WorkLinkPublish]
		private AnimatedSizeDelta sizeDelta = new AnimatedSizeDelta();

		[SerializeField]
		[WorkLinkPublish]
		private AnimatedPivot pivot = new AnimatedPivot();

		[SerializeField]
		[WorkLinkPublish]
		private AnimatedAnchoredPosition anchoredPosition = new AnimatedAnchoredPosition();

		[SerializeField]
		[WorkLinkPublish]
		private AnimatedRotation rotation = new AnimatedRotation();

		[SerializeField]
		[WorkLinkPublish]
		private AnimatedScale scale = new AnimatedScale();

		/// <summary>
		/// Colour is applied only when the asset has a UI Graphic.
		/// </summary>
		[SerializeField]
		[WorkLinkPublish]
		private AnimatedGraphicColor color = new AnimatedGraphicColor();

		private IAnimatedProperty[] _properties;
		protected override IAnimatedProperty[] Properties
		{
			get
			{
				// The array is built once, on first access, and keeps the field instances of that
				// moment. Assigning a field later is not reflected in it.
				if (_properties == null)
				{
					_properties = new IAnimatedProperty[]
					{
						anchorMin, anchorMax, sizeDelta, pivot, anchoredPosition, rotation, scale, color
					};
				}
				return _properties;
			}
		}
	}
}
