/*
 * Parses the property as an inset index and turns on at most one of five assigned panels: 0 hides
 * all, 1 video, 2 image, 3 camera, 4 URL, 5 audio. Each branch switches a panel only when its
 * active state differs and records whether anything changed, so the parent LayoutGroup is rebuilt
 * only on a real switch. Unassigned panels are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public class InsetTypeBinding : GenericPropertyBinding<RectTransform, InsetType>
	{
		/// <summary>
		/// Last applied index, stored even when it matches no branch.
		/// </summary>
		public int InsetType;

		public GameObject VideoInset;
		public GameObject ImageInset;
		public GameObject CameraInset;
		public GameObject URLInset;
		public GameObject AudioInset;

		/// <summary>
		/// Expects a non-null InsetType; ToValue always builds one or throws.
		/// </summary>
		public override void SetValue(InsetType value)
		{
			this.InsetType = value.Index;

			bool changed = false;

			// An index outside 0 to 5 runs no branch, leaving every panel as it was and changed
			// false.
			if (value.Index == 0)
			{
				if (VideoInset && VideoInset.activeSelf)
				{
					VideoInset.SetActive(false);
					changed = true;
				}

				if (ImageInset && ImageInset.activeSelf)
				{
					ImageInset.SetActive(false);
					changed = true;
				}

				if (CameraInset && CameraInset.activeSelf)
				{
					CameraInset.SetActive(false);
					changed = true;
				}

				if (URLInset && URLInset.activeSelf)
				{
					URLInset.SetActive(false);
					changed = true;
				}

				if (AudioInset && AudioInset.activeSelf)
				{
					AudioInset.SetActive(false);
					changed = true;
				}
			}
			else if (value.Index == 1)
			{
				// Example for index 1 with the image panel showing: video turns on, image turns
				// off, changed becomes true and the layout rebuilds.
				if (VideoInset && !VideoInset.activeSelf)
				{
					VideoInset.SetActive(true);
					changed = true;
				}

				if (ImageInset && ImageInset.activeSelf)
				{
					ImageInset.SetActive(false);
					changed = true;
				}

				if (CameraInset && CameraInset.activeSelf)
				{
					CameraInset.SetActive(false);
					changed = true;
				}

				if (URLInset && URLInset.activeSelf)
				{
					URLInset.SetActive(false);
					changed = true;
				}

				if (AudioInset && AudioInset.activeSelf)
				{
					AudioInset.SetActive(false);
					changed = true;
				}
			}
			else if (value.Index == 2)
			{
				if (VideoInset && VideoInset.activeSelf)
				{
					VideoInset.SetActive(false);
					changed = true;
				}

				if (ImageInset && !ImageInset.activeSelf)
				{
					ImageInset.SetActive(true);
					changed = true;
				}

				if (CameraInset && CameraInset.activeSelf)
				{
					CameraInset.SetActive(false);
					changed = true;
				}

				if (URLInset && URLInset.activeSelf)
				{
					URLInset.SetActive(false);
					changed = true;
				}

				if (AudioInset && AudioInset.activeSelf)
				{
					AudioInset.SetActive(false);
					changed = true;
				}
			}
			else if (value.Index == 3)
			{
				if (VideoInset && VideoInset.activeSelf)
				{
					VideoInset.SetActive(false);
					changed = true;
				}

				if (ImageInset && ImageInset.activeSelf)
				{
					ImageInset.SetActive(false);
					changed = true;
				}

				if (CameraInset && !CameraInset.activeSelf)
				{
					CameraInset.SetActive(true);
					changed = true;
				}

				if (URLInset && URLInset.activeSelf)
				{
					URLInset.SetActive(false);
					changed = true;
				}

				if (AudioInset && AudioInset.activeSelf)
				{
					AudioInset.SetActive(false);
					changed = true;
				}
			}
			else if (value.Index == 4)
			{
				if (VideoInset && VideoInset.activeSelf)
				{
					VideoInset.SetActive(false);
					changed = true;
				}

				if (ImageInset && ImageInset.activeSelf)
				{
					ImageInset.SetActive(false);
					changed = true;
				}

				if (CameraInset && CameraInset.activeSelf)
				{
					CameraInset.SetActive(false);
					changed = true;
				}

				if (URLInset && !URLInset.activeSelf)
				{
					URLInset.SetActive(true);
					changed = true;
				}

				if (AudioInset && AudioInset.activeSelf)
				{
					AudioInset.SetActive(false);
					changed = true;
				}
			}
			else if (value.Index == 5)
			{
				if (VideoInset && VideoInset.activeSelf)
				{
					VideoInset.SetActive(false);
					changed = true;
				}

				if (ImageInset && ImageInset.activeSelf)
				{
					ImageInset.SetActive(false);
					changed = true;
				}

				if (CameraInset && CameraInset.activeSelf)
				{
					CameraInset.SetActive(false);
					changed = true;
				}

				if (URLInset && URLInset.activeSelf)
				{
					URLInset.SetActive(false);
					changed = true;
				}

				if (AudioInset && !AudioInset.activeSelf)
				{
					AudioInset.SetActive(true);
					changed = true;
				}
			}

			// Per-frame calls with an unchanged index find every panel already in the wanted
			// state, so this rebuild is skipped.
			if (changed)
			{
				LayoutGroup layoutGroup = this.Target.gameObject.GetComponentInParent<LayoutGroup>();
				if (layoutGroup)
				{
					layoutGroup.enabled = false;
					layoutGroup.enabled = true;
				}
			}
		}

		public override InsetType ToValue(string value)
		{
			try
			{
				// Null or empty text falls back to DefaultValue, which must parse as an integer
				// since the parse in the catch block sits outside any try.
				if (string.IsNullOrEmpty(value))
				{
					return new InsetType(int.Parse(this.DefaultValue));

				}
				else
				{
					return new InsetType(int.Parse(value));
				}
			}
			catch (System.Exception e)
			{
				// Any parse failure, such as "abc" or a number too large for int, is logged with
				// the property name and replaced by DefaultValue.
				Debug.Log("Could not parse Inset type for property: " + this.Property + " with error message: " + e.Message);
				return new InsetType(int.Parse(this.DefaultValue));
			}
		}
	}
}
