using System.Linq;
using Scope.Core;
using UnityEngine;
using UnityEngine.Video;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Does what pressing a step screen button, option or inset does with its action, on the
	/// current step of ScopeSDK.sdk, as the local user. A null action does nothing.
	/// </summary>
	public static class StepUIActionRunner
	{
		public static void Run(IStepUIAction action, IScenarioUrlOpener urlOpener)
		{
			var sdk = ScopeSDK.sdk;
			var user = sdk.User.PermaLink;
			var insets = sdk.scopeFlow.CurrentStep.StepUI.Components.OfType<IInsetCollectionComponent>().SelectMany(c => c.Insets);
			switch (action)
			{
				case NextStepAction _: sdk.Next(NavigationSources.NextButton, user); break;
				case PreviousStepAction _: sdk.Previous(NavigationSources.BackButton, user); break;
				case GoToStepAction goTo: sdk.JumpTo(NavigationSources.NavigationLink, goTo.Step, user); break;
				case OpenUrlAction openUrl: urlOpener.OpenURL(openUrl.Url); break;
				case FinishProcedureAction _: sdk.FinishProcedure(); break;
				case PlayVideoAction playVideo:
					var player = sdk.GetComponent<VideoPlayer>() ?? sdk.gameObject.AddComponent<VideoPlayer>();
					player.url = insets.First(i => i.Id == playVideo.InsetId).VideoPath;
					player.Play();
					break;
				case PlayAudioAction playAudio:
					PlayAudio(sdk, insets.First(i => i.Id == playAudio.InsetId).AudioId);
					break;
			}
		}

		/// <summary>
		/// The inset keeps only the asset id of its audio: the clip is loaded from the bundle.
		/// </summary>
		private static async void PlayAudio(ScopeSDK sdk, AssetId audioId)
		{
			var source = sdk.GetComponent<AudioSource>() ?? sdk.gameObject.AddComponent<AudioSource>();
			source.clip = await new AudioClipLoader(new BundleDirectoryProvider(), new FileSystem(), new ScenarioMediaCache()).LoadAssetAsync(audioId);
			source.Play();
		}
	}
}
