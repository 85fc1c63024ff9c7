using UnityEngine;

namespace Scope
{
	/// <summary>
	/// Simple script to facilitate UI stream expansion.
	/// </summary>
	[ExecuteInEditMode]
	public class InsetExpander : MonoBehaviour
	{
		/// <summary>
		/// Names of step properties holding each inset's height; they must match the property names
		/// the layout bindings read.
		/// </summary>
		[SerializeField]
		private string Camera1Property = "InsetCam1 Height";
		[SerializeField]
		private string Camera2Property = "InsetCam2 Height";
		[SerializeField]
		private string Camera3Property = "InsetCam3 Height";
		/// <summary>
		/// Heights are compared as strings, so "384" and "384.0" count as different values.
		/// </summary>
		[SerializeField]
		private string ZoomedHeight = "384";
		[SerializeField]
		private string DefaultHeight = "128";

		/// <summary>
		/// Simple callback method to set the property of the step corresponding to the PreviouslySelected property to the DefaultHeight value and the property corresponding to the string value to the ZoomedHeight value.
		/// </summary>
		/// <param name="previouslySelectedCameraProperty">string value from the ExpandInsetOnClick's call to the ExpandCameraInset method call.</param>
		public void ExpandCameraInset(string previouslySelectedCameraProperty)
		{
			// get the camera's property corresponding to currently-expanded state (if we care), shrink it to normal size
			var selectedCameraProperty = GetSelectedCamerasProperty();
			// Clicking the inset that is already zoomed collapses all three, and clicking any
			// other inset zooms that one alone.
			if (previouslySelectedCameraProperty == selectedCameraProperty)
			{
				selectedCameraProperty = null;
			}
			else
			{
				selectedCameraProperty = previouslySelectedCameraProperty;
			}

			SetCameraProperties(selectedCameraProperty);
		}

		/// <summary>
		/// Simple method that determines which camera is in the expanded state
		/// </summary>
		/// <returns>The string value of the property expresing which camera is in the expanded state</returns>
		private string GetSelectedCamerasProperty()
		{
			// Checked in order 1, 2, 3, so if more than one is zoomed, the first one found is
			// treated as selected.
			if(ScopeSDK.sdk.scopeFlow.CurrentStep.GetProperty(Camera1Property) == ZoomedHeight)
			{
				return Camera1Property;
			}
			else if(ScopeSDK.sdk.scopeFlow.CurrentStep.GetProperty(Camera2Property) == ZoomedHeight)
			{
				return Camera2Property;
			}
			else if(ScopeSDK.sdk.scopeFlow.CurrentStep.GetProperty(Camera3Property) == ZoomedHeight)
			{
				return Camera3Property;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Simple method to set the stream expansion properties of the step
		/// </summary>
		/// <param name="selectedCameraProperty">The property on the stream whose state to change</param>
		private void SetCameraProperties(string selectedCameraProperty)
		{
			// Resets all three to the default before zooming one, so at most one inset is ever
			// zoomed.
			ScopeSDK.sdk.scopeFlow.CurrentStep.SetProperty(Camera1Property, DefaultHeight);
			ScopeSDK.sdk.scopeFlow.CurrentStep.SetProperty(Camera2Property, DefaultHeight);
			ScopeSDK.sdk.scopeFlow.CurrentStep.SetProperty(Camera3Property, DefaultHeight);
			if(selectedCameraProperty != null)
			{
				// The property may be outside the three known names; it is still set to
				// ZoomedHeight.
				ScopeSDK.sdk.scopeFlow.CurrentStep.SetProperty(selectedCameraProperty, ZoomedHeight);
			}
		}
	}
}
