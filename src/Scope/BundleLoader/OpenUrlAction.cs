/*
 * Step UI action holding a URL string, set once at construction.
 */
namespace Scope.BundleLoader
{
	public class OpenUrlAction : IStepUIAction
	{
		public string Url { get; }
		public OpenUrlAction(string url)
		{
			Url = url;
		}
	}
}
