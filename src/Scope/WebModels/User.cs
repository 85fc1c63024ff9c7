/*
 * Holds a user account read from a JSON object and written back out by GetUserJSON using the same
 * keys. Email and Username are lowercased on every set. Companies and Eulas are built from
 * optional JSON arrays. The encryption key is read in but not written back, and KeysDecrypted
 * starts false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scope.Core;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Scope.WebModels
{


    public class User : IUser, ICompanyUser
    {

        /// <summary>
        /// Key names shared by the JSON constructor and GetUserJSON.
        /// </summary>
        public const string AUTH_TOKEN_KEY = "auth_token";
        public const string ENCRYPTION_KEY_KEY = "encryption_key";

        private string email;
        private string username;
        #region IUser methods

        public int ID { get; private set; }
        public bool Guest { get; private set; }
        public string Name { get; set; }

        public string AuthToken { get; set; }

        /// <summary>
        /// A list of all the customers this user has access to.
        /// </summary>
        /// <value>The companies.</value>
        public List<Company> Companies { get; set; }
        public bool KeysDecrypted { get; set; }

        public List<Eula> Eulas { get; set; }
        /// <summary>
        /// Email is stored lowercased, so this match ignores the case of the address that was
        /// supplied.
        /// </summary>
        public bool IsDemoUser { get { return Email == "guest@demo.example"; } }
        public ICompany CurrentCompany { get; set; }
        public UserPermaLink PermaLink { get; set; }
        public string EncryptionKey { get; set; }
        public bool IsPublicUser { get; set; }
        #endregion


        public string Email{
            get {
                return email;
            }
            set{
                if (String.IsNullOrEmpty(value)) {
                    email = value;
                }
                else {
                    email = value.ToLower();
                }
            }
        }

        public string Username{
            get {
                return username;
            }
            set{
                if (String.IsNullOrEmpty(value)) {
                    username = value;
                }
                else {
                    username = value.ToLower();
                }
            }
        }

        /// <summary>
        /// Only Companies is created here; Eulas stays null, which GetUserJSON treats as an empty
        /// list.
        /// </summary>
        public User()
        {
            Companies = new List<Company>();
        }

        /// <summary>
        /// id, name, email, username, guest and permalink are read directly; encryption_key,
        /// auth_token, companies and eulas are optional and are skipped when absent.
        /// </summary>
        public User(JObject data)
        {
            KeysDecrypted = false;
            ID = (int)data["id"];
            Name = (string)data["name"];
            Email = (string)data["email"];
            Username = (string)data["username"];
            Guest = (bool)data["guest"];
            Name = (string)data["name"];
            PermaLink = new UserPermaLink(data["permalink"].Value<string>());
            // legacy support for bot detection
            Guest |= Email != null && Email.ToLower().EndsWith("@guest.demo.example");
           
            if (data[ENCRYPTION_KEY_KEY] != null)
            {
                EncryptionKey = data[ENCRYPTION_KEY_KEY].Value<string>();
            }
            if (data[AUTH_TOKEN_KEY] != null)
            {
                AuthToken = data[AUTH_TOKEN_KEY].Value<string>();
            }

            Companies = new List<Company>();
            if (data["companies"] != null)
            {
                // Each array element is cast to JObject and passed to the Company constructor.
                foreach (JObject cell in data["companies"])
                {
                    Companies.Add(new Company(cell));
                }
            }

            Eulas = new List<Eula>();
            if (data["eulas"] != null)
            {
                foreach (JObject cell in data["eulas"])
                {
                    Eulas.Add(new Eula(cell));
                }
            }
        }

        /// <summary>
        /// Null Companies or Eulas are written as empty arrays; EncryptionKey and KeysDecrypted are
        /// left out.
        /// </summary>
        public JObject GetUserJSON()
        {
            JObject json = new JObject();
            json["id"] = ID;
            json["name"] = Name;
            json["email"] = Email;
            json["username"] = Username;
            json["guest"] = Guest;
            json["name"] = Name;
            // PermaLink is dereferenced here, so a user made with the parameterless constructor
            // needs PermaLink set before this call.
            json["permalink"] = PermaLink.ToString();
            json[AUTH_TOKEN_KEY] = AuthToken;

            List<JObject> companies = new List<JObject>();
            if (Companies != null)
            {
                foreach (Company company in Companies)
                {
                    companies.Add(company.GetJSON());
                }
            }

            List<JObject> eulas = new List<JObject>();
            if (Eulas != null)
            {
                foreach (Eula eula in Eulas)
                {
                    eulas.Add(eula.GetJSON());
                }
            }


            json["companies"] = JToken.FromObject(companies);
            json["eulas"] = JToken.FromObject(eulas);

            return json;
        }

        /// <summary>
        /// Matches by numeric ID; returns false when Companies is empty.
        /// </summary>
        public bool HasCompany(int companyID)
        {
            return Companies.Any(c => c.ID == companyID);
        }

        public List<ICompany> GetCompanies()
        {
            // Returns a new list, so adding to or removing from it leaves Companies unchanged,
            // though the company objects themselves are shared.
            return Companies.Select(c => (ICompany)c).ToList();
        }

        public override string ToString()
        {
            return $"Name: {Name}, Email: {Email} " + String.Join(",", Companies.Select(c => c.ToString()).ToArray());
        }
    }
}
