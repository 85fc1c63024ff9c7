/*
 * Event data recording that an attachment was viewed; the file name is written under filename
 * exactly as it was passed to the constructor.
 */
using Newtonsoft.Json;

namespace Scope.Core
{
    public class ViewAttachmentEventData : ScenarioSessionEventData
    {
        public override string EventName
        {
            get { return "view_attachment"; }
        }

        [JsonProperty(PropertyName = "filename")]
        public string Filename { get; set; }

        public ViewAttachmentEventData(string filename)
        {
            Filename = filename;
        }
    }
}
