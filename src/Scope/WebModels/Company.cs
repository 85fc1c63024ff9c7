/*
 * Builds a company (organization) from API JSON and exposes its name, its legacy numeric id and
 * permalink, its UUID, its logo URLs, two permission flags, a primary flag and a guest-account
 * expiry policy. Relative logo paths are prefixed with Endpoints.API_URL, and absolute URLs are
 * kept as they are. GetJSON writes the same keys back in a form the JObject constructor can read
 * again. The parameterless and name-only constructors start from fixed defaults. The JObject
 * constructor does not chain to them, so it applies its own defaults when optional keys are
 * absent.
 */
using System;
using Newtonsoft.Json.Linq;
using Scope.Core;

namespace Scope.WebModels
{
    public class Company : ICompany, ICompanyBranding, IGuestAccountPolicy
    {
        public string Name { get; private set; }
        
        /// <summary>
        /// Deprecated, we should use UUID instead.
        /// </summary>
        public string Permalink { get; private set; }
        
        public string LogoURL { get; private set; }
        
        /// <summary>
        /// Deprecated, we should use UUID instead.
        /// </summary>
        public int ID { get; private set; }
        
        public bool CanCreateTag { get; private set; }
        
        public bool CanRecordCalls { get; private set; }
        
        /// <summary>
        /// A unique identifier representing the organization/account. Use this instead of Permalink or ID to find the organization.
        /// </summary>
        public Guid UUID { get; private set; }

        public string BrandingLogoURL { get; private set; }

        public bool IsPrimary { get; private set; }

        public GuestAccountExpirePolicy GuestAccountExpirePolicy { get; private set; }
        
        /// <summary>
        /// Defaults: tag creation is off, the company is not primary, and call recording is on.
        /// </summary>
        public Company()
        {
            this.CanCreateTag = false;
            this.IsPrimary = false;
            this.CanRecordCalls = true;
        }
        
        public Company(string name) : this()
        {
            this.Name = name;
        }
        
        /// <summary>
        /// The id and uuid keys must be present: casting a missing id to int throws, and
        /// constructing a Guid from a null string throws.
        /// </summary>
        public Company(JObject data)
        {
            this.ID = (int)data["id"];
            this.Name = (string)data["name"];
            this.Permalink = (string)data["permalink"];
            // A relative logo path is appended to the API base; an absolute one (as GetJSON writes
            // it) is kept.
            this.LogoURL = Uri.IsWellFormedUriString((string)data["logo_url"], UriKind.Absolute) ? (string)data["logo_url"] : Endpoints.API_URL + (string)data["logo_url"];
            this.UUID = new Guid((string)data["uuid"]);
            // When can_create_tag is absent, CanCreateTag keeps the bool default of false. This
            // matches the parameterless constructor, even though this constructor does not chain
            // to it.
            if (data["can_create_tag"] != null)
            {
                this.CanCreateTag = (bool)data["can_create_tag"];
            }

            if (data["can_record_calls"] != null)
            {
                this.CanRecordCalls = (bool) data["can_record_calls"];
            }
            else
            {
                // Set explicitly because this constructor does not run the parameterless one,
                // which would otherwise have supplied the true default.
                this.CanRecordCalls = true;
            }
            

            if (data["is_primary"] != null)
            {
                this.IsPrimary = (bool) data["is_primary"];
            }

            if (data["branding_logo_url"] != null)
            {
                var brandingLogoURL = (string)data["branding_logo_url"];

                if (Uri.IsWellFormedUriString(brandingLogoURL, UriKind.Absolute))
                {
                    this.BrandingLogoURL = brandingLogoURL;
                }
                else
                {
                    this.BrandingLogoURL = Endpoints.API_URL + brandingLogoURL;
                }
            }

            //GuestAccountExpirePolicy
            var slimGuestAccountPolicyToken = data["guest_account_policy"];
            // When IsNullOrEmpty holds for the policy token, construction ends here and
            // GuestAccountExpirePolicy keeps the enum's default value.
            if (slimGuestAccountPolicyToken.IsNullOrEmpty()) 
                return;

            // Only the two listed strings change the policy. Any other value leaves the default in
            // place.
            var license_expiration_type = (string)slimGuestAccountPolicyToken["license_expiration_type"];
            if (license_expiration_type == "after_first_call")
                this.GuestAccountExpirePolicy = GuestAccountExpirePolicy.AfterFirstCall;
            else if (license_expiration_type == "after_time_exceeded")
                this.GuestAccountExpirePolicy = GuestAccountExpirePolicy.AfterTimeExceeded;
            
        }
        
        /// <summary>
        /// Round-trips through the JObject constructor, which keeps the already-prefixed LogoURL;
        /// the guest policy is not written.
        /// </summary>
        public JObject GetJSON()
        {
            // UUID is written as a Guid token, and the constructor reads it back through a string
            // cast.
            return new JObject
            {
                { "id", this.ID },
                { "name", this.Name },
                { "permalink", this.Permalink },
                { "logo_url", this.LogoURL },
                { "uuid", this.UUID },
                { "can_create_tag", this.CanCreateTag },
                { "can_record_calls", this.CanRecordCalls },
                { "is_primary", this.IsPrimary },
                { "branding_logo_url", this.BrandingLogoURL },
            };
        }
        
        /// <summary>
        /// Only the name, permalink and logo URL are shown; the other fields are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Company: Name={0}, Permalink={1}, LogoURL={2}]", 
                this.Name, 
                this.Permalink, 
                this.LogoURL);
        }
    }
}
