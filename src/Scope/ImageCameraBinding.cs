/*
 * Resolves the property string to a scene object carrying an InsetCamera, enables it, and shows
 * that camera's render texture in the RawImage over a generated background Image tinted with the
 * camera's background colour. An unknown name hides the image, its background, the LayoutElement
 * and any ScopeAsset, and in both cases the parent LayoutGroup is toggled to rebuild. Initialize
 * must create the background before the first SetValue, which is why it runs before
 * base.Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public class ImageCameraBinding : GenericPropertyBinding<RawImage, Camera>
	{
		private Image backgroundImage;
		private bool isIinitialized = false;

		public override void SetValue(Camera value)
		{
			if (value == null)
			{
				ScopeAsset savedModelAsset = this.Target.GetComponent<ScopeAsset>();
				if (savedModelAsset != null)
				{
					savedModelAsset.Visibility = Visibility.Hidden;
				}

				// GetComponentInParent also searches this object itself, so a LayoutElement on the
				// RawImage counts; disabling it drops the image from layout.
				if (this.Target.gameObject.GetComponentInParent<LayoutElement>())
				{
					this.Target.gameObject.GetComponentInParent<LayoutElement>().enabled = false;
				}

				this.Target.enabled = false;
				this.Target.texture = null;

				if (this.backgroundImage != null)
				{
					this.backgroundImage.enabled = false;
				}
			}
			else
			{
				ScopeAsset savedModelAsset = this.Target.GetComponent<ScopeAsset>();
				if (savedModelAsset != null)
				{
					savedModelAsset.Visibility = Visibility.Solid;
				}

				if (this.Target.gameObject.GetComponentInParent<LayoutElement>())
				{
					this.Target.gameObject.GetComponentInParent<LayoutElement>().enabled = true;
				}

				this.Target.enabled = true;
				this.Target.texture = value.targetTexture;

				if (this.backgroundImage != null)
				{
					this.backgroundImage.enabled = true;
					this.backgroundImage.color = value.backgroundColor;
				}
			}

			LayoutGroup layoutGroup = this.Target.gameObject.GetComponentInParent<LayoutGroup>();
			if (layoutGroup)
			{
				layoutGroup.enabled = false;
				layoutGroup.enabled = true;
			}
		}

		public override void Initialize()
		{
			// Keeps repeated Initialize calls from creating a second background object.
			if (this.isIinitialized)
				return;

			this.backgroundImage = CreateBackgroundImage();
			base.Initialize();

			this.isIinitialized = true;
		}

		public override Camera ToValue(string value)
		{
			// GameObject.Find only returns active objects; because Update calls this every frame,
			// Enable runs every frame too.
			GameObject go = GameObject.Find(value);

			if (go)
			{
				InsetCamera insetCam = go.GetComponent<InsetCamera>();
				insetCam.Enable();
				return insetCam.Camera;
			}
			return null;
		}

		private Image CreateBackgroundImage()
		{
			GameObject background = new GameObject("Background", new System.Type[] { typeof(RectTransform) });
			RectTransform rTransform = background.GetComponent<RectTransform>();
			rTransform.parent = this.Target.transform.parent;
			// Taking the image's sibling index pushes the image one place later, so the background
			// draws behind it.
			rTransform.SetSiblingIndex(this.Target.transform.GetSiblingIndex());

			RectTransform imageRectTransform = this.Target.GetComponent<RectTransform>();

			rTransform.anchorMin = imageRectTransform.anchorMin;
			rTransform.anchorMax = imageRectTransform.anchorMax;
			rTransform.anchoredPosition = imageRectTransform.anchoredPosition;
			rTransform.sizeDelta = imageRectTransform.sizeDelta;
			rTransform.pivot = imageRectTransform.pivot;
			rTransform.localScale = imageRectTransform.localScale;

			return background.AddComponent<Image>();
		}
	}
}
