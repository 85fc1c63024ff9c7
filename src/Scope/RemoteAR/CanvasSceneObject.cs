using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Scope.RemoteAR
{
	// Defines the canvas and content under it
	// comprising a large piece of UI all within one scene
	[Serializable]
	public class CanvasSceneObject : ICanvasSceneObject
	{
		// We seem to get better performance notifying unity of a rebuild via the content parent rather than the canvas
		// for animations
		[SerializeField] private Transform root;

		public Transform Root => root;

		/// <summary>
		/// Searched on each access from Root upward, so the root must sit under a Canvas.
		/// </summary>
		public Canvas Canvas => Root.GetComponentInParent<Canvas>();

		/// <summary>
		/// Parameterless constructor keeps the type usable by Unity serialization.
		/// </summary>
		public CanvasSceneObject()
		{
			
		}

		public CanvasSceneObject(Transform root)
		{
			this.root = root;
		}
		
	}
}
