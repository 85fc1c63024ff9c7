// Stand-in for the engine build of the JSON library's AOT helper (Newtonsoft.Json.Utilities.AotHelper).
namespace Newtonsoft.Json.Utilities
{
	public static class AotHelper
	{
		/// <summary>Makes ahead-of-time compilers keep List&lt;T&gt; for T; under a JIT there is nothing to do.</summary>
		public static void EnsureList<T>() { }
	}
}
