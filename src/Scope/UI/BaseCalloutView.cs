using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;

namespace Scope.UI
{
	public abstract class BaseCalloutView : MonoBehaviour
	{
		// Width is arbitrary, but don't want to make it too thick or else it will poke through the elements.
		// Size is relative to scaling.
		private const float COLLIDER_WIDTH = 0.04f;

		[SerializeField]
		private CalloutViewModel model;

		[SerializeField]
		public RectTransform RootOffset;

		public CalloutViewModel Model => model;
		
		/// <summary>
		/// Null until SetCollider. ResizeCollider does nothing without it.
		/// </summary>
		public BoxCollider BoxCollider { get; private set; }
		
		public void SetModel(CalloutViewModel model)
		{
			// UpdateAll runs before binding, so the view reflects the new model at once.
			this.model = model;
			UpdateAll();
			BindToModel();
		}
		
		protected abstract void UpdateAll();

		public void SetCollider(BoxCollider boxCollider)
		{
			BoxCollider = boxCollider;
			ResizeCollider();
		}

		private void BindToModel()
		{
			// Removing first keeps exactly one subscription when both Awake and SetModel bind.
			model.PropertyChanged -= OnPropertyChanged;
			model.PropertyChanged += OnPropertyChanged;
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateAll();
		}
		
		protected void ResizeCollider()
		{
			if (BoxCollider != null)
			{
				// Width and height stay in rect units. Depth divides by the z scale so the world
				// thickness stays 0.04. For example, a scale of 0.01 gives a local depth of 4.
				var rect = RootOffset.rect;
				// we have to exclude the scaling to make sure that the backside of the calloutview has the same size as the front
				BoxCollider.size = new Vector3(
					rect.width,
					rect.height,
					COLLIDER_WIDTH / transform.lossyScale.z);
			}
		}

		protected virtual void Awake()
		{
			// model must already be assigned here, since BindToModel dereferences it.
			BindToModel();
		}

		private void OnDestroy()
		{
			model?.CleanUp();
			model = null;
		}

		public static IEnumerable<BaseCalloutView> FindAll()
		{
			// FindObjectsOfTypeAll also returns prefabs and assets. rootCount of 0 filters out
			// those not in a loaded scene.
			return Resources.FindObjectsOfTypeAll<BaseCalloutView>().Where(
				r =>
					r != null
					&& r.gameObject != null
					&& r.gameObject.scene.rootCount != 0);
		}
	}
}
