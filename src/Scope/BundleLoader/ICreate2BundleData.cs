using System;
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Create 2 bundle data which contains custom behaviours related to objects in the bundle.
    /// Stores the link reference between the node and the custom data.
    /// </summary>
    public interface ICreate2BundleData
    {
        /// <summary>
        /// Node specific settings
        /// </summary>
        Dictionary<int, ICreate2NodeExtras> NodeExtras { get; }
        /// <summary>
        /// Camera specific settings
        /// </summary>
        Dictionary<int, ICreate2CameraExtras> CameraExtras { get; }
        /// <summary>
        /// Step UI Data extras
        /// </summary>
        Dictionary<Guid, IStepUIData> StepUIData { get; }
        /// <summary>
        /// TimeLine Extras, dictionary of <TimeLineId, TimeLine>
        /// </summary>
        Dictionary<Guid, ITimeLine> TimeLineData { get; }
        /// <summary>
        /// override light data at bundle level
        /// </summary>
        List<IKHRLight> LightData { get; }
        /// <summary>
        /// Material extras
        /// </summary>
        List<IMaterialExtras> MaterialData { get; }
        /// <summary>
        /// Metadata for sequence/steps
        /// </summary>
        public SequenceExtensionData SequenceData { get; }
        /// <summary>
        /// project wide assessment settings
        /// </summary>
        public ICreate2QuizSettings QuizSettingsData { get; set; }
        /// <summary>
        /// quiz checklist data
        /// </summary>
        public IEnumerable<ICreate2ChecklistData> ChecklistData { get; set; }
        /// <summary>
        /// tracker data
        /// </summary>
        public IEnumerable<IARTrackerData> TrackerData { get; set; }
        /// <summary>
        /// IoT Data
        /// </summary>
        public IIoTData IoTData { get; set; }
        /// <summary>
        /// (optional) step navigation conditional triggers (by stepid)
        /// </summary>
        Dictionary<Guid, List<IStepConditionalData>> StepConditions { get; set; }
        /// <summary>
        /// Attachments
        /// </summary>
        Dictionary<Guid, List<AttachmentData>> AttachmentsData { get; }
    }
}
