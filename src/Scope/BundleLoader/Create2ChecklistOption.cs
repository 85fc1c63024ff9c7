/*
 * Maps one JSON checklist option to its description, correctness flag, optional glTF node index
 * and highlight offset, which is zero when the key is absent.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class Create2ChecklistOption : ICreate2ChecklistOption
    {
        public const string DESCRIPTION_KEY = "description";
        public const string CORRECT_KEY = "correct";
        public const string OBJECT_KEY = "object";
        public const string HIGHLIGHT_OFFSET_KEY = "highlightSphereOffset";

        [JsonProperty(DESCRIPTION_KEY)]
        public string Description { get; set; }

        [JsonProperty(CORRECT_KEY)]
        public bool Correct { get; set; }

        /// <summary>
        /// Null when the option has no 3D object.
        /// </summary>
        [JsonProperty(OBJECT_KEY)]
        public int? NodeFor3DItem { get; set; }

        [JsonProperty(HIGHLIGHT_OFFSET_KEY)]
        public SerializableVector3 HighlightOffset { get; set; } = SerializableVector3.Zero;
    }
}
