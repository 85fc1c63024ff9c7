/*
 * Attachment entry read from JSON: its id goes through AssetId's converter, and it also holds
 * extension and file name strings.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
    public class AttachmentData
    {
        [JsonProperty("id")]
        public AssetId AssetId { get; set; }

        [JsonProperty("extension")]
        public string Extension { get; set; }
        
        [JsonProperty("fileName")]
        public string FileName { get; set; }
    }
}
