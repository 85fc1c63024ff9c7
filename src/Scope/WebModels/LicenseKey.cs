/*
 * Represents one license key parsed from API JSON: its UUID, company, user, product, expiry and
 * type. The license_type string is looked up in a fixed table to get a LicenseType, and unknown
 * strings become Invalid. IsExpired compares the expiry with the current UTC time. TypeIs tests
 * whether a type's bits fall within an expected set. LicenseFile combines these two checks to
 * decide whether a key is usable.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.WebModels
{
    public class LicenseKey
    {
        public const string LICENSE_TYPE_ID_WORKLINK_ANALYST = "wl_analyst";
        public const string LICENSE_TYPE_ID_WORKLINK_VIEWER = "wl_viewer";
        public const string LICENSE_TYPE_ID_WORKLINK_AUTHOR = "wl_author";
        public const string LICENSE_TYPE_ID_REMOTEAR_ANALYST = "rar_analyst";
        public const string LICENSE_TYPE_ID_REMOTEAR_PUBLIC = "rar_public";
        public const string LICENSE_TYPE_ID_REMOTEAR_GUEST = "rar_guest";
        public const string LICENSE_TYPE_ID_REMOTEAR_TECH = "rar_tech";
        [Obsolete("Deprecated. Replaced with LICENSE_TYPE_ID_REMOTEAR_TECH")]
        public const string LICENSE_TYPE_ID_REMOTEAR_TECH_DEPRECATED = "rar_user";
        public const string LICENSE_TYPE_ID_REMOTEAR_TECH_PLUS = "rar_tech_plus";
        public const string LICENSE_TYPE_ID_REMOTEAR_EXPERT = "rar_expert";
        
        /// <summary>
        /// Every string key in this table must be unique. A duplicate entry would make the static
        /// initializer throw, and the type would become unusable on first access.
        /// </summary>
        private static readonly Dictionary<string, LicenseType> LicenceTypeKeyMap = new Dictionary<string, LicenseType>
        {
            {LICENSE_TYPE_ID_WORKLINK_ANALYST, LicenseType.Worklink_Analyst}, 
            {LICENSE_TYPE_ID_WORKLINK_VIEWER, LicenseType.Worklink_Viewer}, 
            {LICENSE_TYPE_ID_WORKLINK_AUTHOR, LicenseType.Worklink_Author}, 
            {LICENSE_TYPE_ID_REMOTEAR_ANALYST, LicenseType.RemoteAR_Analyst}, 
            {LICENSE_TYPE_ID_REMOTEAR_GUEST, LicenseType.RemoteAR_Guest}, 
            {LICENSE_TYPE_ID_REMOTEAR_PUBLIC, LicenseType.RemoteAR_Public}, 
            {LICENSE_TYPE_ID_REMOTEAR_TECH, LicenseType.RemoteAR_Tech}, 
            {LICENSE_TYPE_ID_REMOTEAR_TECH_DEPRECATED, LicenseType.RemoteAR_Tech}, 
            {LICENSE_TYPE_ID_REMOTEAR_TECH_PLUS, LicenseType.RemoteAR_TechPlus}, 
            {LICENSE_TYPE_ID_REMOTEAR_EXPERT, LicenseType.RemoteAR_Expert}, 
        };

        public string UUID { get; private set; }
        public string Company { get; private set; }
        public int UserID { get; private set; }
        public string Product { get; private set; }
        public LicenseType Type { get; private set; }
        public System.DateTime ExpiresAt { get; private set; }

        public LicenseKey()
        {
            // A key built without JSON has type Invalid.
            this.Type = LicenseType.Invalid;
        }

        public LicenseKey(JObject data)
        {
            this.UUID = (string) data["uuid"];
            this.Company = (string) data["company"];
            this.UserID = (int) data["user_id"];
            this.Product = (string) data["product"];
            this.ExpiresAt = data["expires_at"].Value<DateTime>();

            string licenseType = (string) data["license_type"];
            // Any license_type string not in the table becomes LicenseType.Invalid instead of
            // throwing.
            if (LicenceTypeKeyMap.ContainsKey(licenseType)) {
                this.Type = LicenceTypeKeyMap[licenseType];
            } else {
                this.Type = LicenseType.Invalid;
            }
        }

        public bool IsExpired()
        {
            // DateTime.CompareTo compares ticks and ignores Kind, so ExpiresAt is compared as if
            // it were UTC. A key that expires exactly now already counts as expired.
            return this.ExpiresAt.CompareTo(DateTime.UtcNow) <= 0;
        }

        /// <summary>
        /// Worked example with illustrative bits: expected 0110 and type 0100 give 0110 | 0100 =
        /// 0110, which equals expected, so the result is true. Type 0101 gives 0111, which is not
        /// equal, so the result is false.
        /// </summary>
        public static bool TypeIs(LicenseType type, LicenseType expected)
        {
            // Because of bitwise OR, if an expectation is fulfilled none of its bits will be excluded
            return ((expected | type) == expected);
        }
    }
}
