using Scope.Core;

namespace Scope
{
	/// <summary>
	/// Basic Text-to-Speech service. Given an area of text, will try to read it outload via the default speak methods.
	/// </summary>
	public interface ITextToSpeechService : IService
	{
		/// <summary>
		/// Initialize should be called before SpeakText.
		/// </summary>
		void Initialize();
		void SpeakText(string text);
		/// <summary>
		/// Stops any speech in progress.
		/// </summary>
		void Stop();
	}
}
