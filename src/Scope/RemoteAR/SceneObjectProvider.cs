/*
 * A MonoBehaviour that holds five canvas objects assigned in the Inspector and returns each one
 * through an explicitly implemented CanvasObject property. Which canvas a caller receives depends
 * on the provider interface it asks through. RootTransform is this component's own transform, and
 * CleanUp does nothing.
 */
using Scope.Core;
using UnityEngine;

namespace Scope.RemoteAR
{
	public class SceneObjectProvider : MonoBehaviour, IServiceImplementer, IMainCanvasProvider, IModalCanvasProvider, IVoiceCanvasProvider,
		IToastCanvasProvider, IUIRootTransformProvider, IMainScaledCanvasProvider
	{
		[SerializeField] private CanvasSceneObject main;
		[SerializeField] private CanvasSceneObject modal;
		[SerializeField] private CanvasSceneObject toast;
		[SerializeField] private CanvasSceneObject voice;
		[SerializeField] private CanvasSceneObject mainScaled;

		public Transform RootTransform => transform;
		CanvasSceneObject IMainCanvasProvider.CanvasObject => main;
		CanvasSceneObject IModalCanvasProvider.CanvasObject => modal;
		CanvasSceneObject IVoiceCanvasProvider.CanvasObject => voice;
		CanvasSceneObject IToastCanvasProvider.CanvasObject => toast;
		CanvasSceneObject IMainScaledCanvasProvider.CanvasObject => mainScaled;

		public void CleanUp()
		{
			
		}
		
	}
}
