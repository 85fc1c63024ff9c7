using System;
using System.Threading.Tasks;

namespace Scope.Core
{
	/// <summary>
	/// Request factory for emailing PNGs to CMS
	/// </summary>
	public interface ICMSEmailServiceFactory : IService
	{
		/// <summary>
		/// Sends both PNGs for the given call. The result reports whether sending succeeded.
		/// </summary>
		Task<bool> SendPhotoPNGs(string UserPermaLink, Guid CallId, byte[] precisionImageBytes, byte[] screenshotBytes);
	}
}
