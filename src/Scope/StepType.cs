/*
 * Marks a scene object with a step type name, decides compatibility by that name, and shows or
 * hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Scope
{
	public class StepType : MonoBehaviour
	{
		public string Name;

		public bool IsCompatible(StepType type)
		{
			return type == null || IsCompatible(type.Name);
		}

		public bool IsCompatible(string name)
		{
			// An empty Name matches every name, and a null StepType is compatible with anything.
			return string.IsNullOrEmpty(this.Name) || this.Name == name;
		}

		public void Activate()
		{
			if (this.isActiveAndEnabled)
			{
				return;
			}
			// Objects already active and enabled returned early, so this canvas toggle only
			// happens on a real activation.
			Canvas canvas = this.GetComponentInParent<Canvas>();
			if (canvas != null && canvas.enabled)
			{
				canvas.enabled = false;
				canvas.enabled = true;
			}
			this.gameObject.SetActive(value: true);
		}

		public void Deactivate()
		{
			if (!this.isActiveAndEnabled)
			{
				return;
			}
			this.gameObject.SetActive(value: false);
		}

		public static IEnumerable<StepType> FindAll()
		{
			return Util.FindAllGameObjectsOfTypeInAllScenes<StepType>().Reverse();
		}
	}
}
