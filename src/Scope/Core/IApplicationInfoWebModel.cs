/*
 * Application info: a version plus a general download URL and a WSA download URL.
 */
namespace Scope.Core
{
	public interface IApplicationInfoWebModel
	{
		Version Version { get; }

		string DownloadURLWSA { get; }

		string DownloadURL { get; }
	}
}
