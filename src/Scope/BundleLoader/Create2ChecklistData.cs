using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    /// <summary>
    /// A checklist for one step; Step and RevealAnswers are set after deserialization, not read
    /// from JSON.
    /// </summary>
    public class Create2ChecklistData : ICreate2ChecklistData
    {
        public const string BEHAVIOUR_KEY = "behaviour"; //Legacy name
        public const string ITEMS_KEY = "items";
        public const string TYPE_KEY = "type";

        [JsonProperty(TYPE_KEY)]
        public Create2ChecklistType Type { get; set; }

        [JsonProperty(ITEMS_KEY)]
        public Create2ChecklistItem[] Items { get; set; }

        [JsonProperty(BEHAVIOUR_KEY)]
        public Create2ChecklistItemPriority? Behaviour { get; set; } = null;

        public Guid Step { get; set; }
        public bool RevealAnswers { get; set; }

        //It is a knowledge check if it is a quiz whose first item has a weight of 0
        public bool KnowledgeCheck => Type == Create2ChecklistType.Quiz && Items != null && Items.Length != 0 && Items[0].Weight == 0;
        IEnumerable<ICreate2ChecklistItem> ICreate2ChecklistData.Items => Items;
    }
}
