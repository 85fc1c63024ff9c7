/*
 * Models a EULA entry read from API JSON: its id, timestamps, whether the user agreed, title,
 * body, optional owning company, product flags and display order. The id, agreed, title, body,
 * for_worklink, for_rar and order keys are cast directly, so a missing id, agreed or order throws.
 * GetJSON writes every field back under the same keys.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Scope.WebModels
{
    public class Eula
    {
        public int ID { get; private set; }
        public DateTime UpdatedAt { get; private set; }
        public bool Agreed { get; private set; }
        public DateTime AgreedUpdatedAt { get; private set; }
        public string Title { get; private set; }
        public string Body { get; private set; }
        public bool HasCompany { get; private set; }
        public int CompanyId { get; private set; }
        public bool ForWorkLink { get; private set; }
        public bool ForRar { get; private set; }
        public int Order { get; private set; }

        public Eula()
        {
        }
        
        public Eula(JObject data)
        {
            ID = (int) data["id"];
            
            // A missing or null updated_at leaves UpdatedAt at DateTime.MinValue, and GetJSON then
            // writes that value out. The same applies to agreed_updated_at below.
            if (data["updated_at"] != null && data["updated_at"].Type != JTokenType.Null)
            {
                UpdatedAt = data["updated_at"].Value<DateTime>();
            }
            
            Agreed = (bool) data["agreed"];
            
            if (data["agreed_updated_at"] != null && data["agreed_updated_at"].Type != JTokenType.Null)
            {
                AgreedUpdatedAt = data["agreed_updated_at"].Value<DateTime>();
            }
            
            Title = (string) data["title"];
            Body = (string) data["body"];
            
            // HasCompany records whether a company id was present, since a CompanyId of 0 cannot
            // tell an absent company apart from a real one.
            if (data["company_id"] != null && data["company_id"].Type != JTokenType.Null)
            {
                HasCompany = true;
                CompanyId = (int) data["company_id"];
            }
            else
            {
                HasCompany = false;
            }
            
            ForWorkLink = (bool) data["for_worklink"];
            ForRar = (bool) data["for_rar"];
            Order = (int) data["order"];
        }
        
        /// <summary>
        /// company_id is always written, as null when HasCompany is false.
        /// </summary>
        public JObject GetJSON()
        {
            return new JObject
            {
                { "id", ID },
                { "updated_at", UpdatedAt },
                { "agreed", Agreed },
                { "agreed_updated_at", AgreedUpdatedAt },
                { "title", Title },
                { "body", Body },
                { "company_id", HasCompany ? (JToken) CompanyId : JValue.CreateNull() },
                { "for_worklink", ForWorkLink },
                { "for_rar", ForRar },
                { "order", Order },
            };
        }
    }
}
