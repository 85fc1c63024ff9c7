/*
 * Looks up a sprite by the property string in SpriteSceneCache and shows it on the Image; a null
 * sprite hides the Image, the LayoutElement on the same object and any ScopeAsset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public class ImageSpriteBinding : GenericPropertyBinding<Image, Sprite>
	{
		public override void SetValue(Sprite value)
		{
			if (value == null)
			{
				ScopeAsset savedModelAsset = this.Target.GetComponent<ScopeAsset>();
				if (savedModelAsset != null)
				{
					savedModelAsset.Visibility = Visibility.Hidden;
				}

				// Only this object's own LayoutElement is toggled here, not one on a parent.
				if (this.Target.gameObject.GetComponent<LayoutElement>())
				{
					this.Target.gameObject.GetComponent<LayoutElement>().enabled = false;
				}

				this.Target.enabled = false;
				this.Target.sprite = null;
			}
			else
			{
				ScopeAsset savedModelAsset = this.Target.GetComponent<ScopeAsset>();
				if (savedModelAsset != null)
				{
					savedModelAsset.Visibility = Visibility.Solid;
				}

				if (this.Target.gameObject.GetComponent<LayoutElement>())
				{
					this.Target.gameObject.GetComponent<LayoutElement>().enabled = true;
				}

				this.Target.enabled = true;
				this.Target.sprite = value;
			}

			// Disabling and re-enabling the parent LayoutGroup makes it lay out its children again
			// after the visibility change.
			LayoutGroup layoutGroup = this.Target.gameObject.GetComponentInParent<LayoutGroup>();
			if (layoutGroup)
			{
				layoutGroup.enabled = false;
				layoutGroup.enabled = true;
			}

		}

		public override Sprite ToValue(string value)
		{
			return SpriteSceneCache.Instance.GetSprite(value);
		}
	}
}
