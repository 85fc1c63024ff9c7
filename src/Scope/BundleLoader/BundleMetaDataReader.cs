/*
 * Reads bundle metadata by delegating to BundleMetaDataManager.ReadAsync, putting an
 * instance-based interface in front of that call.
 */
using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public class BundleMetaDataReader : IBundleMetaDataReader
	{
		public async Task<BundleMetaData> ReadAsync(IMetaDataExtractorStrategy extractionStrategy, string path) => await BundleMetaDataManager.ReadAsync(extractionStrategy, path);
	}
}
