/*
 * Event data recording a captured screenshot, identified by an integer that the constructor stores
 * as given and that is written under screenshot_identifier.
 */
using Newtonsoft.Json;

namespace Scope.Core
{
    public class ScenarioScreenshotEventData : ScenarioSessionEventData
    {
        [JsonProperty(PropertyName = "screenshot_identifier")]
        public int ScreenshotId { get; set; }

        public override string EventName
        {
            get { return "screenshot_captured"; }
        }

        public ScenarioScreenshotEventData(int screenshotId)
        {
            ScreenshotId = screenshotId;
        }
    }
}
