/*
 * Each frame, in edit mode as well as play mode, copies the shape of the sibling Image's sprite
 * rect, or failing that the RawImage's texture, into the required AspectRatioFitter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(AspectRatioFitter))]
	public class AspectRatioMatcher : MonoBehaviour
	{
		private void Update()
		{
			AspectRatioFitter fitter = this.GetComponent<AspectRatioFitter>();
			Image image = this.GetComponent<Image>();
			RawImage rawImage = this.GetComponent<RawImage>();
			// Image takes precedence over RawImage; with neither holding content the fitter keeps
			// its last ratio.
			if (image != (UnityEngine.Object)null && image.sprite != (UnityEngine.Object)null)
				fitter.aspectRatio = image.sprite.rect.width / image.sprite.rect.height;
			else if (rawImage != (UnityEngine.Object)null && rawImage.texture != (UnityEngine.Object)null)
				fitter.aspectRatio = (float)rawImage.texture.width / (float)rawImage.texture.height;
		}
	}
}
