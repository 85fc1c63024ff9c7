/*
 * Requests the license file from the API for a user and wraps the raw response bytes, unchanged,
 * in a LicenseFile.
 */
using System.Threading.Tasks;

namespace Scope {
    public class DownloadLicense : Scope.Requests.Request<LicenseFile> {
        public DownloadLicense(Core.IUser user) : base(user, $"{Scope.Endpoints.API_URL}/api/v2/license_key.lic") { }

        protected override Task<LicenseFile> HandleResponse(byte[] data) {
            return Task.FromResult(new LicenseFile(data));
        }
    }
}
