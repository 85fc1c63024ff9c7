/*
 * Holds a license file: the raw signed bytes passed to the constructor, and license keys parsed
 * from JSON text given separately to ReadData. ReadData must run before the query methods, which
 * return false while LicenseKeys is still null. ReadData fills the keys and then rejects the file
 * in a fixed order: first when no licenses array was read, then when any key has expired. The two
 * query methods look for an unexpired key whose type fits the requested one through
 * LicenseKey.TypeIs, optionally limited to one company.
 */
using System;
using Newtonsoft.Json.Linq;
using Scope.WebModels;

namespace Scope
{
    public class LicenseFile : ILicenseData
    {
        public byte[] SignedData { get; private set; }
        public LicenseKey[] LicenseKeys { get; private set; }

        public LicenseFile(byte[] data)
        {
            this.SignedData = data;
        }

        public void ReadData(string data)
        {
            bool startsWith = data.StartsWith("{");
            bool endsWith = data.EndsWith("}");
            // Text that does not both start with "{" and end with "}" makes the method return
            // without parsing or throwing, so LicenseKeys keeps whatever it held before, which is
            // null on a first call.
            if (!startsWith || !endsWith) return;

            var json = JObject.Parse(data);

            // A missing "licenses" key or an explicit JSON null skips this block and leaves
            // LicenseKeys null, which IsDeprecated reports just below.
            if (json["licenses"] != null && json["licenses"].Type != JTokenType.Null)
            {
                var licensesArray = (JArray)json["licenses"];

                var len = licensesArray.Count;
                LicenseKeys = new LicenseKey[len];

                for (int i = 0; i < len; i++)
                {
                    LicenseKeys[i] = new LicenseKey(licensesArray[i] as JObject);
                }
            }

            // The deprecation check runs before the expiry check. An empty licenses array passes
            // both checks, because it yields a non-null, zero-length key array.
            if (IsDeprecated())
            {
                throw new DeprecatedLicenseException("This License is deprecated. If you are using an Offline License, please download an updated license file.");
            }
            
            // A single expired key rejects the whole file even when other keys are valid.
            // LicenseKeys has already been assigned at this point, so it stays populated after the
            // throw.
            if (HasExpiredLicenseKey())
            {
                throw new ExpiredLicenseException("One or more license keys are expired.");
            }
        }

        /// <summary>
        /// Returns true on the first key whose Company string equals the argument exactly, that has
        /// not expired and whose type bits fit within expectedLicenseType.
        /// </summary>
        public bool CompanyHasValidKeyOfType(string company, LicenseType expectedLicenseType)
        {
            if (LicenseKeys == null) return false;

            foreach (var key in LicenseKeys)
            {
                if (key.Company == company &&
                    !key.IsExpired() &&
                    LicenseKey.TypeIs(key.Type, expectedLicenseType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works like CompanyHasValidKeyOfType without the company filter, so a key from any
        /// company counts.
        /// </summary>
        public bool HasValidKeyOfType(LicenseType expectedLicenseType)
        {
            if (LicenseKeys == null) return false;

            foreach (var key in LicenseKeys)
            {
                if (!key.IsExpired() &&
                    LicenseKey.TypeIs(key.Type, expectedLicenseType))
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasExpiredLicenseKey()
        {
            if (LicenseKeys == null) return false;

            for (int i = 0; i < LicenseKeys.Length; i++)
            {
                if (LicenseKeys[i].IsExpired()) return true;
            }

            return false;
        }

        /// <summary>
        /// Deprecated means only that no licenses array was read. An empty array does not count as
        /// deprecated.
        /// </summary>
        private bool IsDeprecated()
        {
            return LicenseKeys == null;
        }
    }
}
