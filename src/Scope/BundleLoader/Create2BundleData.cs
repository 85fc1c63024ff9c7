/*
 * Holds the runtime data read from a Create2 bundle for later application to GLTF scene nodes, as
 * settable properties with no logic of their own. Per-item data sits in dictionaries with integer
 * or Guid keys, while lights and material extras are plain lists.
 */
using System;
using System.IO.Compression;
using GLTF.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Contains runtime data that needs to be loaded and applied to GLTF scene nodes
    /// </summary>
    public class Create2BundleData : ICreate2BundleData
    {
        /// <summary>
        /// No property has an initializer, so every collection and object here is null until a
        /// caller assigns it.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, ICreate2NodeExtras> NodeExtras { get; set; }
        public System.Collections.Generic.Dictionary<int, ICreate2CameraExtras> CameraExtras { get; set; }
        public System.Collections.Generic.Dictionary<Guid, IStepUIData> StepUIData { get; set; }
        public System.Collections.Generic.Dictionary<Guid, ITimeLine> TimeLineData { get; set; }
        public System.Collections.Generic.List<IKHRLight> LightData { get; set; }
        public System.Collections.Generic.List<IMaterialExtras> MaterialData { get; set; }
        public SequenceExtensionData SequenceData { get; set; }
        public ICreate2QuizSettings QuizSettingsData { get; set; }
        public System.Collections.Generic.IEnumerable<ICreate2ChecklistData> ChecklistData { get; set; }
        public System.Collections.Generic.IEnumerable<IARTrackerData> TrackerData { get; set; }
        public IIoTData IoTData { get; set; }
        /// <summary>
        /// Each Guid maps to a list, so one key can hold several conditions.
        /// </summary>
        public System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.List<IStepConditionalData>> StepConditions { get; set; }
        public System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.List<AttachmentData>> AttachmentsData { get; set; }
    }
}
