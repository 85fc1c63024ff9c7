/*
 * Converts points and rotations between content space and world space with the Transform from the
 * injected provider. The provider is asked again on every call, so a replaced content root takes
 * effect at once. A null transform makes every method return its inputs unchanged.
 */
using System;
using UnityEngine;

namespace Scope
{
	public class ContentSpaceConverter : IContentSpaceConverter
	{
		private readonly ContentTransformProvider contentTransformProvider;

		public ContentSpaceConverter(ContentTransformProvider contentTransformProvider)
		{
			this.contentTransformProvider = contentTransformProvider ?? throw new ArgumentNullException(nameof(contentTransformProvider));
		}
		
		public Vector3 ContentToWorld(Vector3 position)
		{
			var contentTransform = contentTransformProvider();
			if (contentTransform == null) return position;

			// TransformPoint applies position, rotation and scale; with the root at (1,0,0),
			// unrotated and unscaled, (0,2,0) maps to (1,2,0).
			return contentTransform.TransformPoint(position);
		}

		public (Vector3 position, Quaternion rotation) ContentToWorld(Vector3 position, Quaternion rotation)
		{
			var contentTransform = contentTransformProvider();
			if (contentTransform == null) return (position, rotation);
			
			var worldPosition = contentTransform.TransformPoint(position);
			// The parent rotation goes first, so world equals content times local; WorldToContent
			// undoes this by multiplying by the inverse first.
			var worldRotation = contentTransform.rotation * rotation;
			return (worldPosition, worldRotation);
		}

		public (Vector3 position, Quaternion rotation) WorldToContent(Vector3 position, Quaternion rotation)
		{
			var contentTransform = contentTransformProvider();
			if (contentTransform == null) return (position, rotation);
			
			var contentPosition = contentTransform.InverseTransformPoint(position);
			var contentRotation = Quaternion.Inverse(contentTransform.rotation) * rotation;
			return (contentPosition, contentRotation);
		}
	}
}
