namespace Scope.BundleLoader
{
	public interface IVoiceComponent: IStepUIComponent
	{
		/// <summary>
		/// The text this step component hands to speech output.
		/// </summary>
		string TextToSpeak { get; }
	}
}
