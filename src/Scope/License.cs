/*
 * Loads a signed license from disk or the API and verifies it before use. The file's text holds
 * the license data on its first line and a base64 signature after it. ParseLicenseFile splits the
 * two, checks the signature with RSA and SHA1 against the embedded key blob, and only then hands
 * the data to LicenseFile.ReadData. Every constructor ends in that check, so a constructed License
 * has passed verification, and an invalid file throws InvalidLicenseException.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Security.Cryptography;

namespace Scope
{
    public class License
    {
        public const string Base64 = "BgIAAACkAABSU0ExAAQAABEAAAAnLIday7oMEvvlNz8uHTRD1D522KgQzoUA4H7n03gyOUiDEulbPlLpIA74tAKl8qnuo2EOa8bsE7T1F7L4mWZ4Bkf4ReQTG6zK9WTYqnQ22vgQkXD0yJYyVv40PQO8vdJwfgl0sRBvXtYgIT2vr80j9IdDZc3H1H8mL4vArhEVsA==";
        static readonly string playerLicensePath = Path.Combine(UnityEngine.Application.persistentDataPath, "license.lic");
        const string editorLicensePath = "Assets/license.lic";

        public LicenseFile LicenseFile { get; private set; }

        public static bool HasLicense
        {
            get { return File.Exists(LicensePath); }
        }

        public static void DeleteLocalLicense() {
            if(HasLicense)
                File.Delete(LicensePath);
        }

        /// <summary>
        /// The editor reads and writes the license under the project's Assets folder; players use
        /// the persistent data path.
        /// </summary>
        private static string LicensePath
        {
            get
            {
                if (UnityEngine.Application.isEditor)
                    return editorLicensePath;
                return playerLicensePath;
            }
        }

        public License()
        {
            ReadFromFile();
        }

        public License(string path) {
            LicenseFile = new LicenseFile(File.ReadAllBytes(path));
            ParseLicenseFile();
        }

        public License(LicenseFile licenseFile) {
            LicenseFile = licenseFile ?? throw new ArgumentNullException(nameof(licenseFile));
            ParseLicenseFile();
        }

        void ReadFromFile()
        {
            if (!File.Exists(LicensePath))
                throw new FileNotFoundException("Could not find license file.");

            LicenseFile = new LicenseFile(File.ReadAllBytes(LicensePath));
            ParseLicenseFile();
        }

        private void ParseLicenseFile()
        {
            string fileString = (new UTF8Encoding(false)).GetString(LicenseFile.SignedData);
            int LB_Index = fileString.IndexOf('\n');
            // Rejects both a missing line break (-1) and an empty data line (0). Example:
            // "abc\nXYZ=" gives data "abc" and a signature decoded from "XYZ=".
            if (LB_Index <= 0) {
                throw new InvalidLicenseException("License file is not valid.");
            }

            byte[] signatureBytes = Convert.FromBase64String(fileString.Substring(LB_Index + 1, fileString.Length - (LB_Index + 1)));
            string dataString = fileString.Substring(0, LB_Index);

            if (IsValid(dataString, signatureBytes))
                LicenseFile.ReadData(dataString);
            else
                throw new InvalidLicenseException("License file is not valid.");
        }

        bool IsValid(string data, byte[] signature)
        {
            byte[] dataBytes = (new UTF8Encoding(false)).GetBytes(data);
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.ImportCspBlob(Convert.FromBase64String(Base64));
            
            // The signature covers the data line's UTF-8 bytes without a BOM, hashed with SHA1.
            return RSA.VerifyData(dataBytes, new SHA1CryptoServiceProvider(), signature);
        }

        public static async Task<License> DownloadLicense(Core.IUser user) {
            var response = await new DownloadLicense(user).Execute();
            if (response.ResponseMessage.IsSuccessStatusCode) {
                // The downloaded bytes are written first; verification happens when the
                // parameterless constructor rereads them from LicensePath.
                File.WriteAllBytes(LicensePath, response.Content.SignedData);
                return new License();
            }
            else {
                throw new Exception(response.Error.Message);
            }
        }
    }
}
