/*
 * Declares a step UI component that also exposes the text to speak.
 */
namespace Scope.BundleLoader
{
	public interface IVoiceComponent: IStepUIComponent, IStepUIComponentInitializer
	{
		string TextToSpeak { get; }
	}
}
