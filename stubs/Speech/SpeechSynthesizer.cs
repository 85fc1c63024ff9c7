// Stand-in for the platform's speech synthesizer: it says the text on the console instead of aloud.
using System;

namespace Speech
{
    public static class SpeechSynthesizer
    {
        public static string Speaking { get; private set; }

        public static void Speak(string text)
        {
            Speaking = text;
            Console.WriteLine($"[speech] {text}");
        }

        public static void Stop() => Speaking = null;
    }
}
