/*
 * Start checks the licence and the command line and then runs Play as a coroutine. Play creates
 * the User first, because CreateFactory reads its encryption key, and then builds the loader and
 * runs every loading step in sequence. Only after the last step succeeds and a flow exists does
 * InitializeScopeSDK copy the static ScopeSDK.sdk into the sdk field and wire its events. Update
 * and LateUpdate do nothing while sdk is null, so ticking starts only after that point.
 * CleanupScopeSDK unhooks and clears sdk, unloads the step manager and disposes the loader; it
 * also runs when no SDK was ever initialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scope.BundleLoader;
using Scope.RemoteAR.SessionPlayback;
using Scope.UI;
using Scope.WebModels;
using TelroLin.Core;
using UnityEngine;

namespace Scope.Core
{
    /// <summary>
    /// The work-instruction player's start. With a valid work-instruction licence it loads the
    /// bundle named on the command line, runs its loading steps in order and plays the loaded flow,
    /// whose ScopeSDK it owns: it loads each requested step and ticks the SDK every frame.
    /// Usage: Player BUNDLE_FILE PUBLISH_VERSION [KEY]; KEY only for an encrypted bundle.
    /// </summary>
    public class ScenarioPlayer : MonoBehaviour, IScopeSDKManager
    {
        public IUIVariables UIVariables { get; } = new UIVariables();
        public IQuizGrading QuizGrading { get; } = new QuizGrading();
        public IScenarioUrlOpener UrlOpener { get; } = new ScenarioUrlOpener();
        public IUser User { get; private set; }
        /// <summary>
        /// The error of the loading step that faulted; the load stops there.
        /// </summary>
        public Exception LoadError { get; private set; }

        /// <summary>
        /// Its frame timer starts in CreateFactory and Update advances it each frame. The highlight
        /// sphere service gets this same instance, so both work from one frame count.
        /// </summary>
        private readonly FrameTickProvider tickProvider = new FrameTickProvider();
        /// <summary>
        /// The factory and the AlignmentStepActivator share this one lookup, so both see the same
        /// alignment steps.
        /// </summary>
        private readonly IAlignmentStepLookup alignmentStepLookup = new AlignmentStepLookup();
        private readonly VisibilityManager visibilityManager = new VisibilityManager();
        /// <summary>
        /// The factory fills this manager, LoadStep asks it for Create 2 steps, and CleanupScopeSDK
        /// unloads it.
        /// </summary>
        private readonly ActiveCreate2StepManager stepManager = new ActiveCreate2StepManager();
        /// <summary>
        /// Null until Play creates it, which is why CleanupScopeSDK disposes it with ?. when the
        /// player quits early.
        /// </summary>
        private SharedDisposable<IBundleLoader> loader;
        /// <summary>
        /// Set only by InitializeScopeSDK and cleared by CleanupScopeSDK. The per-frame methods and
        /// the query members all check it for null.
        /// </summary>
        private ScopeSDK sdk;

        /// <summary>
        /// These six events are re-raised from the SDK's events by the forwarders that
        /// InitializeScopeSDK attaches.
        /// </summary>
        public event EventHandler<ScopeSDKActivationEventArgs> OnScopeSDKActivated;
        public event EventHandler<JumpStepChangedEventArg> SendJumpStepSync;
        public event EventHandler SendForwardStepSync;
        public event EventHandler SendBackStepSync;
        public event EventHandler<LinkNameStepChangedEventArg> SendLinkNameStepSync;
        public event Action<Modality> OnModalityChange;

        private void Start()
        {
            // The licence is checked before the arguments are read, so an unlicensed run quits
            // without looking at them.
            if (!IsLicensed())
            {
                Application.Quit();
                return;
            }
            var args = Environment.GetCommandLineArgs();
            // args[0] is the executable, so "Player a.bundle 2.1.0 k" gives a length of 4 and the
            // key "k". Without the key the length is 3 and null is passed as the key.
            if (args.Length < 3 || !Version.IsValid(args[2]))
            {
                // The return after Quit is what keeps Play from being started, because the method
                // carries on past Quit.
                Debug.LogError("Requires the bundle file, its publish version (such as 2.1.0) and, for an encrypted bundle, its key");
                Application.Quit();
                return;
            }
            StartCoroutine(Play(args[1], new Version(args[2]), args.Length > 3 ? args[3] : null));
        }

        private static bool IsLicensed()
        {
            try
            {
                if (new License().LicenseFile.HasValidKeyOfType(LicenseType.WorkLink))
                    return true;
                Debug.LogError("The licence holds no valid work-instruction key; the player does not start.");
            }
            catch (Exception e)
            {
                // Any exception thrown while reading the licence counts as having no licence.
                Debug.LogError($"No valid licence ({e.Message}); the player does not start.");
            }
            return false;
        }

        /// <summary>
        /// Loads the bundle and starts its first step; on a faulted loading step it logs the load's
        /// error and quits.
        /// </summary>
        public IEnumerator Play(string bundleFile, Version publishVersion, string encryptionKey)
        {
            var name = Path.GetFileName(bundleFile);
            // This must come before CreateFactory, which passes User.EncryptionKey to the factory.
            // The bundle is marked Encrypted whenever a key was given.
            User = new User { Name = Environment.UserName, PermaLink = UserPermaLink.GenerateLocalUserPermalink(Environment.UserName), EncryptionKey = encryptionKey };
            var reader = new LocalBundleReader(bundleFile,
                new Scenario.ArContent { Name = name, SdkVersion = publishVersion.ToString() },
                new Scenario.ArBundle { FileName = name, Encrypted = encryptionKey != null });
            // The factory picks the loader from the publish version. A major version of 0 also
            // adds an SDK just below.
            loader = CreateFactory().Create(publishVersion, reader);
            // A raw glTF brings no SDK of its own, and its trackables need one.
            if (publishVersion.Major == 0)
                ScopeSDK.AddMissingSDK();

            // The reader's steps run before the loader's. ToList fixes one list, so the progress
            // provider and the loop count the same steps.
            var steps = reader.GetLoadSteps().Concat(loader.Value.GetLoadingSteps()).ToList();
            var progress = new ProgressProvider();
            progress.Initialize(steps);
            progress.Start();
            foreach (var step in steps)
            {
                progress.SetActiveStep(step);
                Debug.Log($"Loading ({progress.Progress:0}%): {step.Message}");
                // Task-based steps are wrapped in a TaskCoroutine so the coroutine waits for the
                // task. All other steps yield their own enumerator.
                if (step is IAwaitableLoadStep awaitable)
                    yield return new TaskCoroutine(awaitable.ExecuteAsync()).Run();
                else
                    yield return step.Execute();
                // Each step is checked right after it runs, so the first faulted step ends the
                // load and none of the later steps run.
                if (step.IsFaulted)
                {
                    LoadError = step.Exception;
                    Debug.LogError($"Loading failed at \"{step.Message}\": {LoadError.GetType().Name}: {LoadError.Message}");
                    Application.Quit();
                    yield break;
                }
            }
            // Reached only when every step completed without a fault.
            progress.Finish();

            // With no flow, InitializeScopeSDK is never called, so sdk stays null and Update never
            // ticks anything.
            if (ScopeSDK.sdk.scopeFlow == null)
            {
                Debug.Log("The bundle holds no work-instruction flow; its scene is shown.");
                yield break;
            }
            // Initialization has to come first, because SetActive and StartFirstStep both
            // dereference sdk.
            InitializeScopeSDK(ScenarioSessionEnterSources.ProjectLoad, ScopeSDK.sdk.scopeFlow.StartStep.ID);
            SetActive(true);
            StartFirstStep();
        }

        private BundleLoaderFactory CreateFactory()
        {
            // A new root object for the loaded content. contentTransform returns it to the factory
            // and to the highlight service.
            var content = new GameObject("Content").transform;
            ContentTransformProvider contentTransform = () => content;
            var timeProvider = new UnityTimeProvider();
            var fileSystem = new FileSystem();
            var mediaCache = new ScenarioMediaCache();
            // No attachment launcher (document viewer, other apps) exists here.
            var attachments = new ScenarioAttachmentsService(this, new TextureLoader(new BundleDirectoryProvider(), fileSystem, mediaCache), new ILaunchAttachmentStrategy[0]);
            // The frame rate is estimated from the current frame's time; for example, an unscaled
            // delta of 0.0167 s rounds to 60.
            tickProvider.StartFrameTimer(Mathf.RoundToInt(1 / Time.unscaledDeltaTime));
            return new BundleLoaderFactory(alignmentStepLookup, new UnityAudioSourcePlaybackControllerFactory(), mediaCache,
                visibilityManager, new InteractiveModeCameraLookup(), stepManager, UIVariables, QuizGrading,
                gameObject.AddComponent<ScreenSizeService>(), UrlOpener, new OutlineEffectService(),
                new HighlightSphereEffectService(tickProvider, timeProvider, contentTransform), new VoiceCommandService(),
                new IoTDataService(), new AlignmentStepActivator(alignmentStepLookup), timeProvider, attachments,
                new BundleAssetFileManager(fileSystem), contentTransform, User.EncryptionKey);
        }

        private void Update()
        {
            // The frame counter advances before the SDK ticks, so the SDK's work in this frame
            // runs on the new frame.
            if (sdk == null) return;
            tickProvider.MoveToNextFrame();
            sdk.Tick();
        }

        private void LateUpdate()
        {
            if (sdk != null) sdk.LateTick();
        }

        private void OnApplicationQuit() => CleanupScopeSDK();

        private void OnProcedureFinished(object sender, EventArgs e)
        {
            Debug.Log("The work instruction is finished.");
            Application.Quit();
        }

        /// <summary>
        /// Each request runs in its own coroutine. e.Loading stays as it is until that coroutine
        /// clears it.
        /// </summary>
        private void OnStepLoadRequested(object sender, StepLoadRequestArgs e) => StartCoroutine(LoadStep(e));

        /// <summary>
        /// Create 2 builds a step's scene when the step is first requested; the other loaders built
        /// every scene while loading.
        /// </summary>
        private IEnumerator LoadStep(StepLoadRequestArgs e)
        {
            // Any other loader type skips straight to clearing Loading.
            if (loader.Value is Create2BundleLoader)
            {
                var load = new TaskCoroutine(stepManager.LoadStep(e.StepID, null));
                yield return load.Run();
                // A faulted step load is only logged, not rethrown.
                if (load.IsFaulted)
                    Debug.LogException(load.Exception);
            }
            // Loading is cleared whether the step load succeeded, faulted or was not needed.
            e.Loading = false;
        }

        #region IScopeSDKManager
        public IScopeSDK Sdk => sdk;
        public IStepProvider StepProvider => sdk == null ? null : sdk.scopeFlow;
        public IStepNavigation StepNavigationManagement { get; private set; }
        public bool IsSdkActive => sdk != null && sdk.IsActive;

        public void InitializeScopeSDK(ScenarioSessionEnterSource enterSource, int startStepID)
        {
            // Play calls this only after it has checked that ScopeSDK.sdk holds a flow.
            sdk = ScopeSDK.sdk ?? throw new InvalidOperationException("No ScopeSDK was loaded");
            var flow = sdk.scopeFlow;
            // Step IDs are mapped to names through the flow; an ID with no matching sequence step
            // maps to a null name.
            StepNavigationManagement = new WorkLinkStepNavigationManagement(new StepStackBuilder(id => flow.FindSequenceStepById(id)?.Name), new StepStackReadWriter());
            sdk.Initialize(flow.FindSequenceStepById(startStepID), StepNavigationManagement, new ScenarioUIVisibilityController(true, false),
                new PropertyBindingLocator(), visibilityManager, User);
            // Only these two handlers are removed again in CleanupScopeSDK. The forwarders below
            // keep the SDK's original sender.
            sdk.StepLoadRequested += OnStepLoadRequested;
            sdk.ProcedureFinished += OnProcedureFinished;
            sdk.SendJumpStepSync += (s, e) => SendJumpStepSync?.Invoke(s, e);
            sdk.SendForwardStepSync += (s, e) => SendForwardStepSync?.Invoke(s, e);
            sdk.SendBackStepSync += (s, e) => SendBackStepSync?.Invoke(s, e);
            sdk.SendLinkNameStepSync += (s, e) => SendLinkNameStepSync?.Invoke(s, e);
            sdk.ModalityChanged += m => OnModalityChange?.Invoke(m);
            // The hooks the scene's selectables and the step's voice call.
            Selectable.OnSelectCallback = selectable => Debug.Log($"Selected {selectable.name}");
            ProjectLink.LaunchProject = LaunchProject;
            ProjectLinkTrigger.LaunchProject = LaunchProject;
            // FindObjectsOfType returns only the triggers that are active right now, so a trigger
            // that becomes active later does not get UrlOpener.
            foreach (var trigger in FindObjectsOfType<UrlObjectTrigger>())
                trigger.UrlOpener = UrlOpener;
            // Initialize stops any speech already in progress before the service is handed to
            // VoiceAPI.
            var speech = new TextToSpeechService();
            speech.Initialize();
            VoiceAPI.SetService(speech);
            // Raised last, after every hook and forwarder is in place.
            OnScopeSDKActivated?.Invoke(this, new ScopeSDKActivationEventArgs(enterSource, startStepID, sdk));
        }

        /// <summary>
        /// This player plays the one bundle file it was given, so a link to another project is
        /// only reported.
        /// </summary>
        private static void LaunchProject(IProjectLinkData link) =>
            Debug.Log($"Project link to \"{link.ScenarioName}\" (id {link.ScenarioId}, company {link.CompanyName}, offline {link.Offline}); this player plays one bundle file");

        public void CleanupScopeSDK()
        {
            if (sdk != null)
            {
                sdk.StepLoadRequested -= OnStepLoadRequested;
                sdk.ProcedureFinished -= OnProcedureFinished;
                sdk.Deinitialize();
            }
            // Clearing sdk stops the Update and LateUpdate ticks.
            sdk = null;
            stepManager.Unload();
            loader?.Dispose();
        }

        /// <summary>
        /// Both of these require InitializeScopeSDK to have run first, because they dereference
        /// sdk.
        /// </summary>
        public void StartFirstStep() => sdk.StartFirstStep();
        public void SetActive(bool enable) => sdk.SetActive(enable);
        public IChecklistModule TryGetChecklistModule() => sdk == null ? null : sdk.ChecklistModule;

        /// <summary>
        /// Null when there is no SDK or no current step. The queries below then return null, an
        /// empty sequence or 0.
        /// </summary>
        private IStep CurrentStep => sdk != null && sdk.scopeFlow.HasCurrentStep ? sdk.scopeFlow.CurrentStep : null;
        /// <summary>
        /// Collects the insets of every inset collection component on the current step's UI,
        /// flattened into one sequence.
        /// </summary>
        private IEnumerable<IInset> Insets => GetCurrentStepUI()?.Components.OfType<IInsetCollectionComponent>().SelectMany(c => c.Insets) ?? Enumerable.Empty<IInset>();

        public IStepUI GetCurrentStepUI() => CurrentStep?.StepUI;

        public InsetType GetInsetTypeForActiveStep(string insetId)
        {
            // Insets are matched by the string form of their Id. The first match wins, and null is
            // returned when none matches.
            var inset = Insets.FirstOrDefault(i => i.Id.ToString() == insetId);
            return inset == null ? null : new InsetType((int)inset.InsetType);
        }

        /// <summary>
        /// Only bindings that are active and enabled are returned.
        /// </summary>
        public IEnumerable<T> GetLegacyInsetsForActiveStep<T>() where T : UntypedPropertyBinding =>
            sdk == null ? Enumerable.Empty<T>() : sdk.PropertyBindings.OfType<T>().Where(b => b.isActiveAndEnabled);

        public IEnumerable<T> GetAnimationsForActiveStep<T>() where T : ScopeAnimation =>
            CurrentStep?.Groups.SelectMany(g => g.Channels).SelectMany(c => c.Animations).OfType<T>() ?? Enumerable.Empty<T>();

        /// <summary>
        /// The asset ID is the file name without its extension; for example, "media/intro.mp4"
        /// gives "intro".
        /// </summary>
        public IEnumerable<(string VideoAssetId, string VideoInsetID)> GetCurrentStepVideoInsetInfo() =>
            Insets.Where(i => i.InsetType == BundleLoader.InsetType.Video).Select(i => (Path.GetFileNameWithoutExtension(i.VideoPath), i.Id.ToString()));

        public IEnumerable<(string AudioAssetId, string AudioInsetID)> GetCurrentStepAudioInsetInfo() =>
            Insets.Where(i => i.InsetType == BundleLoader.InsetType.Audio).Select(i => (i.AudioId.ToString(), i.Id.ToString()));

        public int GetIncompleteChecklistItemCount() => CurrentStep?.ChecklistItems.Count(i => !i.isComplete) ?? 0;
        #endregion
    }
}
