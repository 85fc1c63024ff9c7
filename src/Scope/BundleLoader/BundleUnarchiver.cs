using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Unarchives bundles into their contents.
	/// </summary>
	public class BundleUnarchiver : IBundleUnarchiver
	{
		/// <summary>
		/// May be null or empty; only encrypted bundles require it, and they fail at unpack time
		/// when it is missing.
		/// </summary>
		private readonly string encryptionKey;
		private readonly IArchivist archivist;

		/// <param name="archivist">The Archivist instance used to unarchive bundles.</param>
		/// <param name="encryptionKey">
		/// The key used to decrypt encrypted bundles. Should not be passed if the
		/// reader is being used in a non-writeable context.
		/// </param>
		public BundleUnarchiver(IArchivist archivist, string encryptionKey)
		{
			// The archivist is required at construction, but a missing key is allowed until an
			// encrypted bundle needs it.
			this.archivist = archivist ?? throw new ArgumentNullException(nameof(archivist));
			this.encryptionKey = encryptionKey;
		}

		/// <summary>
		/// A null ARBundle is treated as unencrypted, so such a bundle is unpacked without a key.
		/// </summary>
		public async Task UnarchiveToDirectory(IBundleReader bundleReader, string destination)
		{
			// Check if encrypted bundle
			if (bundleReader.ARBundle != null && bundleReader.ARBundle.Encrypted)
			{
				await UnarchiveEncryptedBundle(bundleReader, destination);
			}
			else
			{
				await UnarchiveUnencryptedBundle(bundleReader, destination);
			}
		}

		private async Task UnarchiveUnencryptedBundle(IBundleReader bundleReader, string destination)
		{
			try
			{
				// A null key tells the archivist the archive is not encrypted.
				await archivist.UnarchiveToDirectory(bundleReader.Filepath, destination, null);
			}
			catch (Exception exception)
			{
				// Wraps every archivist failure, so callers see only
				// BundleUnarchiveFailedException.
				throw new BundleUnarchiveFailedException("Failed to unarchive bundle", exception);
			}
		}

		private async Task UnarchiveEncryptedBundle(IBundleReader bundleReader, string destination)
		{
			// Checked before the archivist is called, so a missing key fails fast without touching
			// the archive.
			if (string.IsNullOrEmpty(encryptionKey))
			{
				throw new BundleUnarchiveFailedException("Invalid encryption key. Cannot decrypt encrypted bundle.");
			}

			try
			{
				await archivist.UnarchiveToDirectory(bundleReader.Filepath, destination, encryptionKey);
			}
			catch (Exception exception)
			{
				throw new BundleUnarchiveFailedException("Failed to unarchive bundle", exception);
			}
		}
	}
}
