/*
 * Describes one published piece of content: its owning company, publishing user, publish time, SDK
 * version, id, version, name and download location. SessionType is read-only, and ArBundleIds
 * holds integer bundle ids.
 */
using System;
using System.Collections.Generic;

namespace Scope.Core
{
	public interface IArContentDescription
	{
		ICompany Company { get; set; }
		string UserId { get; set; }
		DateTime PublishedAt { get; set; }
		string SdkVersion { get; set; }

		int Id { get; set; }
		int Version { get; set; }
		string Name { get; set; }
		string DownloadURL { get; set; }
		SessionTypes SessionType { get; }
		List<int> ArBundleIds { get; }
	}
}
