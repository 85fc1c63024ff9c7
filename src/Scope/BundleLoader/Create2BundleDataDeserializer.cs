/*
 * Builds a Create2BundleData from the glTF root that the scene importer provides, reading each
 * section from the root's extras or extensions through the injected deserializers. GetLoadSteps
 * yields the work as an ordered series of named, weighted load steps, and each step runs one
 * private coroutine that fills one property of the shared bundleData field. Initialize has to run
 * first because every later step writes into the object it creates. Timeline data that the
 * deserializer rejects as obsolete is not stored; it is passed to the onError coroutine as an
 * error message.
 */
using System.Collections;
using System.Collections.Generic;
using GLTF.Schema;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
  public class Create2BundleDataDeserializer : ICreate2BundleDataDeserializer
  {
    /// <summary>
    /// Keys looked up in the extras object of the glTF root. The punctual-lights key is the
    /// exception, since it is looked up in the root's extensions.
    /// </summary>
    public const string SEQUENCE_DATA_EXTRA_KEY = "sequenceData";
    public const string TIMELINE_DATA_EXTRA_KEY = "timelineData";
    public const string UI_DATA_EXTRA_KEY = "uiData";
    public const string KHR_LIGHTS_PUNCTUAL_EXTENSION_KEY = "KHR_lights_punctual";
    public const string CHECKLIST_DATA_EXTRAS_KEY = "checklistData";
    public const string QUIZ_SETTINGS_EXTRAS_KEY = "quizSettings";
    public const string TRACKERS_DATA_KEY = "trackersData";
    public const string IOT_DATA_KEY = "iotData";
    public const string STEP_CONDITIONS_KEY = "stepConditions";
    public const string ATTACHMENTS_KEY = "attachmentsData";
    /// <summary>
    /// Used when no caller sets DataVersion; only the node-extras and checklist steps read it.
    /// </summary>
    private const int DEFAULT_DATA_VERSION = 2;


    private readonly IGLTFSceneImporter gltfSceneImporter;
    private readonly ISequenceDataDeserializer sequenceDataDeserializer;
    private readonly IUIDataDeserializer uiDataDeserializer;
    private readonly ITimeLineDataDeserializer timeLineDataDeserializer;
    private readonly IKHRLightDeserializer lightDeserializer;
    private readonly IMaterialExtrasDeserializer materialPropertyDeserializer;
    private readonly ICreate2NodeExtrasDeserializer nodeExtrasDeserializer;
    private readonly ICreate2CameraExtrasDeserializer cameraExtrasDeserializer;
    private readonly ICreate2ChecklistDataDeserializer checklistDataDeserializer;
    private readonly IARTrackerDeserializer arTrackerDeserializer;
    private readonly IStepConditionalDeserializer stepConditionalDeserializer;
    /// <summary>
    /// Called with an error message, and the coroutine it returns is yielded so the error handling
    /// runs inside the failing step.
    /// </summary>
    private readonly FailureCoroutine onError;


    /// <summary>
    /// Stays null until the Initialize step runs, so BundleData reads null before then.
    /// </summary>
    private Create2BundleData bundleData;
    public ICreate2BundleData BundleData => bundleData;
    /// <summary>
    /// The value is read when the node-extras and checklist steps run, not when steps are created,
    /// so setting it any time before those steps execute takes effect.
    /// </summary>
    public int DataVersion { private get; set; } = DEFAULT_DATA_VERSION;

    public Create2BundleDataDeserializer(IGLTFSceneImporter gltfSceneImporter,
      ISequenceDataDeserializer sequenceDataDeserializer,
      IUIDataDeserializer uiDataDeserializer,
      ITimeLineDataDeserializer timeLineDataDeserializer,
      IKHRLightDeserializer lightDeserializer,
      ICreate2NodeExtrasDeserializer nodeExtrasDeserializer,
      ICreate2CameraExtrasDeserializer cameraExtrasDeserializer,
      IMaterialExtrasDeserializer materialPropertyDeserializer,
      ICreate2ChecklistDataDeserializer checklistDataDeserializer,
      IARTrackerDeserializer arTrackerDeserializer,
      IStepConditionalDeserializer stepConditionalDeserializer,
      FailureCoroutine onError)
    {
      // Every dependency is checked here so that a missing one fails at construction rather than
      // partway through loading.
      this.gltfSceneImporter = gltfSceneImporter ?? throw new System.ArgumentNullException(nameof(gltfSceneImporter));
      this.sequenceDataDeserializer = sequenceDataDeserializer ?? throw new System.ArgumentNullException(nameof(sequenceDataDeserializer));
      this.uiDataDeserializer = uiDataDeserializer ?? throw new System.ArgumentNullException(nameof(uiDataDeserializer));
      this.timeLineDataDeserializer = timeLineDataDeserializer ?? throw new System.ArgumentNullException(nameof(timeLineDataDeserializer));
      this.lightDeserializer = lightDeserializer ?? throw new System.ArgumentNullException(nameof(lightDeserializer));
      this.materialPropertyDeserializer = materialPropertyDeserializer ?? throw new System.ArgumentNullException(nameof(materialPropertyDeserializer));
      this.nodeExtrasDeserializer = nodeExtrasDeserializer ?? throw new System.ArgumentNullException(nameof(nodeExtrasDeserializer));
      this.cameraExtrasDeserializer = cameraExtrasDeserializer ?? throw new System.ArgumentNullException(nameof(cameraExtrasDeserializer));
      this.checklistDataDeserializer = checklistDataDeserializer ?? throw new System.ArgumentNullException(nameof(checklistDataDeserializer));
      this.arTrackerDeserializer = arTrackerDeserializer ?? throw new System.ArgumentNullException(nameof(arTrackerDeserializer));
      this.stepConditionalDeserializer = stepConditionalDeserializer ?? throw new System.ArgumentNullException(nameof(stepConditionalDeserializer));
      this.onError = onError ?? throw new System.ArgumentNullException(nameof(onError));
    }

    /// <summary>
    /// The iterator is lazy, so each LoadStep is created only as the caller enumerates it. The
    /// order here is the run order, and it differs from the order the methods are declared in: for
    /// example, step conditions run before attachments. Each lambda ignores its argument.
    /// </summary>
    public IEnumerable<ILoadStep> GetLoadSteps()
    {
      // Weighted 0 because it only allocates the result object; every later step is weighted 0.1.
      yield return new LoadStep("Deserializing Bundle Data", 0, _ =>
      {
        return Initialize();
      });
      yield return new LoadStep("Deserializing Sequences and Steps", 0.1f, _ =>
      {
        return DeserializeSequencesAndSteps();
      });
      yield return new LoadStep("Deserializing UI Data", 0.1f, _ =>
      {
        return DeserializeUIData();
      });
      yield return new LoadStep("Deserializing Timeline Data", 0.1f, _ =>
      {
        return DeserializeTimeLineData();
      });
      yield return new LoadStep("Deserializing Light Data", 0.1f, _ =>
      {
        return DeserializeLightData();
      });
      yield return new LoadStep("Deserializing Material Properties", 0.1f, _ =>
      {
        return DeserializeMaterialProperties();
      });
      yield return new LoadStep("Deserializing Node Extensions", 0.1f, _ =>
      {
        return DeserializeNodeExtras();
      });
      yield return new LoadStep("Deserializing Camera Extensions", 0.1f, _ =>
      {
        return DeserializeCameraExtras();
      });
      yield return new LoadStep("Deserializing Checklists", 0.1f, _ =>
      {
        return DeserializeChecklists();
      });
      yield return new LoadStep("Deserializing AR Trackers", 0.1f, _ =>
      {
        return DeserializeARTrackers();
      });
      yield return new LoadStep("Deserializing Data Connections", 0.1f, _ =>
      {
        return DeserializeIoTData();
      });
      yield return new LoadStep("Deserializing Step Conditions", 0.1f, _ =>
      {
        return DeserializeStepConditions();
      });
      yield return new LoadStep("Deserializing Attachments", 0.1f, _ =>
      {
        return DeserializeAttachments();
      });
    }


    private IEnumerator Initialize()
    {
      // A fresh object on each run, so re-running the steps discards the results of any earlier
      // load.
      bundleData = new Create2BundleData();
      yield return null;
    }
    private IEnumerator DeserializeSequencesAndSteps()
    {
      // A missing key yields a null token, which is passed through unchanged, so the sequence
      // deserializer decides how to handle absent data.
      var sequenceToken = (gltfSceneImporter.GetRoot() as GLTFProperty).Extras[SEQUENCE_DATA_EXTRA_KEY];

      bundleData.SequenceData = sequenceDataDeserializer.DeserializeSequences(sequenceToken);
      yield return null;
    }
    private IEnumerator DeserializeUIData()
    {
      var uiToken = (gltfSceneImporter.GetRoot() as GLTFProperty).Extras[UI_DATA_EXTRA_KEY];

      bundleData.StepUIData = uiDataDeserializer.Deserialize(uiToken);

      yield return null;
    }
    private IEnumerator DeserializeTimeLineData()
    {
      var timelineToken = (gltfSceneImporter.GetRoot() as GLTFProperty).Extras[TIMELINE_DATA_EXTRA_KEY];

      // A flag is needed because C# forbids yield return inside a catch clause or inside a try
      // block that has one, so the error can only be yielded after the try/catch ends.
      bool sequenceDataUnsupported = false;
      try
      {
        bundleData.TimeLineData = timeLineDataDeserializer.Deserialize(timelineToken);
      }
      catch (TimeLine.ObsoleteTimelineDataException)
      {
        sequenceDataUnsupported = true;
      }
      if (sequenceDataUnsupported)
      {        
        var errorMessage = new ScopeBundleErrorMessage("The project version is no longer supported."
          + "  Please upgrade the project by reopening and saving it in the latest version of Create 2.");

        // Only ObsoleteTimelineDataException is turned into this message; any other exception from
        // the deserializer propagates out of the step.
        yield return onError.Invoke(errorMessage);
        // Stopping here leaves TimeLineData unset on the bundle; onError reports the error.
        yield break;
      }

      yield return null;
    }
    private IEnumerator DeserializeMaterialProperties()
    {
      var root = gltfSceneImporter.GetRoot();

      // Stays empty when the root has no materials, so MaterialData is never null after this step.
      var properties = new List<IMaterialExtras>();

      if (root.Materials != null)
      {
        // The list index equals the material index, because every material adds exactly one entry
        // even when its extras are null. For example, three materials always give three entries.
        for (int i = 0; i < root.Materials.Count; ++i)
        {
          var material = root.Materials[i];
          // The index is passed so the resulting extras can be tied back to the material at that
          // position.
          IMaterialExtras property = materialPropertyDeserializer.Deserialize(material.Extras, i);

          properties.Add(property);
        }
      }

      bundleData.MaterialData = properties;

      yield return null;
    }
    private IEnumerator DeserializeNodeExtras()
    {
      var root = gltfSceneImporter.GetRoot();

      bundleData.NodeExtras = nodeExtrasDeserializer.Deserialize(root, DataVersion);

      yield return null;
    }
    private IEnumerator DeserializeCameraExtras()
    {
      // Keyed by camera index rather than stored as a list, because cameras without extras get no
      // entry. For example, if only cameras 0 and 2 have extras, the keys are 0 and 2.
      var cameraExtras = new Dictionary<int, ICreate2CameraExtras>();

      var root = gltfSceneImporter.GetRoot();

      if (root.Cameras != null)
      {
        for (int i = 0; i < root.Cameras.Count; i++)
        {
          GLTFCamera camera = root.Cameras[i];
          JToken cameraExtraToken = (camera as GLTFProperty).Extras;

          if (cameraExtraToken != null)
          {
            ICreate2CameraExtras cameraExtrta = cameraExtrasDeserializer.Deserialize(cameraExtraToken);
            // Each index is visited once, so Add cannot hit a duplicate key.
            cameraExtras.Add(i, cameraExtrta);
          }

        }
      }

      bundleData.CameraExtras = cameraExtras;

      yield return null;
    }
    private IEnumerator DeserializeLightData()
    {
      var root = gltfSceneImporter.GetRoot();

      // If the extension is absent or is not a DefaultExtension, LightData is left unset rather
      // than assigned an empty value.
      if (root.Extensions != null && root.Extensions.TryGetValue(KHR_LIGHTS_PUNCTUAL_EXTENSION_KEY, out var rootExtension))
      {
        if (rootExtension is DefaultExtension defaultExtension)
        {
          // Only the extension's raw JSON is handed over, and the light deserializer interprets
          // its contents.
          bundleData.LightData = lightDeserializer.DeserializeRootExtension(defaultExtension.ExtensionData.Value);
        }
      }

      yield return null;
    }
    private IEnumerator DeserializeChecklists()
    {
      var root = gltfSceneImporter.GetRoot();

      // Quiz settings are read first because the checklist deserializer takes them as an input.
      var quizSettingsExtrasToken = root.Extras[QUIZ_SETTINGS_EXTRAS_KEY];
      bundleData.QuizSettingsData = checklistDataDeserializer.DeserializeQuizSettings(quizSettingsExtrasToken);

      var extrasToken = root.Extras[CHECKLIST_DATA_EXTRAS_KEY];
      // Unlike the quiz settings, this token is passed through even when null, along with
      // DataVersion.
      bundleData.ChecklistData = checklistDataDeserializer.Deserialize(extrasToken, bundleData.QuizSettingsData, DataVersion);

      yield return null;
    }
    private IEnumerator DeserializeARTrackers()
    {
      var root = gltfSceneImporter.GetRoot();

      var extrasToken = root.Extras[TRACKERS_DATA_KEY];
      bundleData.TrackerData = arTrackerDeserializer.Deserialize(extrasToken);

      yield return null;
    }
    private IEnumerator DeserializeIoTData()
    {
      var root = gltfSceneImporter.GetRoot();

      var extrasToken = root.Extras[IOT_DATA_KEY];
      // If the key is absent, IoTData keeps its existing value; no deserializer is involved, since
      // Json.NET maps the token directly onto IoTData.
      if (extrasToken != null)
      {
        bundleData.IoTData = extrasToken.ToObject<IoTData>();
      }

      yield return null;
    }

    private IEnumerator DeserializeAttachments()
    { 
      var attachmentsBundleJToken = (gltfSceneImporter.GetRoot() as GLTFProperty).Extras[ATTACHMENTS_KEY];
      if(attachmentsBundleJToken != null)
      {
        // Json.NET parses each property name as a Guid, and each Guid maps to its own list. The
        // property stays unset when the key is absent.
        bundleData.AttachmentsData = attachmentsBundleJToken.ToObject<Dictionary<System.Guid, List<AttachmentData>>>();
      }

      yield return null;
    }

    private IEnumerator DeserializeStepConditions()
    {
      var root = gltfSceneImporter.GetRoot();

      var extrasToken = root.Extras[STEP_CONDITIONS_KEY];
      // Only a present token is deserialized, so StepConditions is left unset for bundles without
      // this key.
      if (extrasToken != null)
      {
        bundleData.StepConditions = stepConditionalDeserializer.Deserialize(extrasToken);
      }

      yield return null;
    }
  }
}
