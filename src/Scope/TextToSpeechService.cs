using Speech;

namespace Scope
{
	/// <summary>
	/// Speaks through the device's speech synthesizer.
	/// </summary>
	public class TextToSpeechService : ITextToSpeechService
	{
		public void Initialize()
		{
			SpeechSynthesizer.Stop();
		}

		public void SpeakText(string text)
		{
			SpeechSynthesizer.Speak(text);
		}

		public void Stop()
		{
			SpeechSynthesizer.Stop();
		}
	}
}
