/*
 * Scene-level hub for running a step-based procedure on top of a ScopeFlow. Initialize validates
 * and stores its collaborators, initializes every step and registers the flow with navigation;
 * StartFirstStep then queues the starting step. Each Tick dequeues at most one step, lets handlers
 * skip it, raises StepLoadRequested and waits over later ticks until a handler clears Loading
 * before processing it, while LateTick reports the step as post-processed. Navigation calls
 * delegate to the IStepNavigation and raise sync events only for the local user's permalink. It
 * also holds global string properties, the serialized SDK version and a lazily found scene
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scope.Core;
using Scope.UI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Scope
{

    public class ScopeSDK
        : MonoBehaviour
        , IScopeSDK
        , ICoroutineExecutor
        , IService
    {
        public const string USERNAME = "username";
        public const string PASSWORD = "password";
        public const string Android = "Android";
        public const string IOS = "iOS";
        public const string Standalone = "Standalone";

        /// <summary>
        /// Static and publicly assignable, so replacing it affects every ScopeSDK and all
        /// IScopeSDK.ARPlatform readers.
        /// </summary>
        public static IARPlatform ARPlatform = new AuthoringARPlatform();

        private static ScopeSDK instance;
        public static ScopeSDK sdk
        {
            get
            {
                // Lazily looked up in the scene and cached; returns null when no ScopeSDK exists,
                // and AddMissingSDK or Deinitialize replace the cache.
                if (instance == null)
                {
                    instance = FindObjectOfType<ScopeSDK>();
                }

                return instance;
            }
        }

        public CalloutVisibility GlobalCalloutVisibilityOverride { get; set; } = CalloutVisibility.NotVisible;


        /// <summary>
        /// FormerlySerializedAs lets scenes saved under the earlier field names still load this
        /// value; the "0.0.0" default makes MigrationPermitted true until UpdateVersion stores a
        /// real version.
        /// </summary>
        [SerializeField, FormerlySerializedAs("ex"), HideInInspector]
        private string sdkVersion = "0.0.0";


        private ARManager arManager;

        [SerializeField, FormerlySerializedAs("scopeFlow"), FormerlySerializedAs("Gc"), FormerlySerializedAs("FA")]
        private ScopeFlow _scopeFlow;

        [SerializeField, FormerlySerializedAs("Fd"), FormerlySerializedAs("Bc")]
        private ChecklistModule checklistModule;

        private CalloutStepManager calloutStepManager;

        private Modality modality;

        public Version SDKVersion => new Version(sdkVersion);

        IARPlatform IScopeSDK.ARPlatform => ARPlatform;

        public ARManager ARManager
        {
            get
            {
                if (arManager == null)
                {
                    arManager = new ARManager();
                }

                return arManager;
            }
        }

        public ScopeFlow scopeFlow
        {
            get => _scopeFlow;
            set => _scopeFlow = value;
        }

        IScopeFlow IScopeSDK.scopeFlow => scopeFlow;

        public IChecklistModule ChecklistModule
        {
            // The comparison uses Unity's overloaded null check, so a destroyed module is returned
            // as a real null rather than a dead object reference.
            get => checklistModule != null ? checklistModule : null;
            // The value is cast to the concrete ChecklistModule, so any other IChecklistModule
            // implementation causes an InvalidCastException; null passes through.
            set => checklistModule = (ChecklistModule)value;
        }

        public CalloutStepManager CalloutStepManager
        {
            get
            {
                if (calloutStepManager == null)
                {
                    // Cached after the first lookup on the same GameObject; if none is attached it
                    // stays null and the lookup repeats on each read.
                    calloutStepManager = GetComponent<CalloutStepManager>();
                }

                return calloutStepManager;
            }
        }

        public Modality Modality
        {
            get => modality;
            set
            {
                // Subscribers are notified only when the value actually changes.
                if (value != modality)
                {
                    modality = value;
                    ModalityChanged?.Invoke(modality);
                }
            }
        }

        public IUser User { get; private set; }

        public Dictionary<string, string> GlobalProperties { get; private set; }

        public IEnumerable<UntypedPropertyBinding> PropertyBindings { get; private set; } = Enumerable.Empty<UntypedPropertyBinding>();

        public bool IsActive { get; private set; }


        public event EventHandler<StepDequeuedEventArgs> StepDequeued;

        public event EventHandler<StepLoadRequestArgs> StepLoadRequested;

        public event EventHandler<PreStepProcessingEventArgs> PreStepProcessing;

        public event EventHandler<PostStepProcessingEventArgs> PostStepProcessing;

        public event EventHandler<JumpStepChangedEventArg> SendJumpStepSync;

        public event EventHandler SendForwardStepSync;

        public event EventHandler SendBackStepSync;

        public event EventHandler<LinkNameStepChangedEventArg> SendLinkNameStepSync;

        public event EventHandler ProcedureFinished;

        public event Action<Modality> ModalityChanged;

        public event EventHandler<StepNavigationConfirmationEventArgs> StepNavigationConfirmation;

        public IScenarioUIVisibilityController UIVisibilityController { get; private set; } = null;

        private void Awake()
        {
            var properties = new Dictionary<string, string>();
            // Seeds the global properties with the running SDK version under the "version" key,
            // which GetGlobal("version") returns until SetGlobal overwrites it.
            properties.Add("version", Version.Current.ToString());

            GlobalProperties = properties;

            if (GetComponent<VoiceAPI>() is null)
            {
                gameObject.AddComponent<VoiceAPI>();
            }
        }

        public void Deinitialize()
        {
            // Setting IsActive false makes Tick return immediately from now on.
            IsActive = false;

            if (instance == this)
            {
                // Destroy only runs for the cached instance, and Unity defers the actual
                // destruction to the end of the frame.
                Destroy(this);
                instance = null;
            }

            UIVisibilityController?.Deinitialize();
        }

        [NonSerialized]
        private IEnumerable<StepType> LegacyStepTypes = Enumerable.Empty<StepType>();

        public void Initialize(
            Step stepToStartOn,
            IStepNavigation stepNavigationManagement,
            IScenarioUIVisibilityController uiVisibilityController,
            IPropertyBindingLocator propertyBindingLocator,
            IVisibilityManager visibilityManager,
            IUser user)
        {
            // Checks run in sequence and assign as they go, so a null argument later in the list
            // leaves earlier fields already set.
            if (propertyBindingLocator == null)
            {
                throw new ArgumentNullException(nameof(propertyBindingLocator));
            }

            if (scopeFlow == null)
            {
                throw new InvalidOperationException($"Cannot call {nameof(Initialize)} with no {nameof(scopeFlow)} set.");
            }

            UIVisibilityController = uiVisibilityController ?? throw new ArgumentNullException(nameof(uiVisibilityController));
            this.stepNavigationManagement = stepNavigationManagement ?? throw new ArgumentNullException(nameof(stepNavigationManagement));
            this.visibilityManager = visibilityManager ?? throw new ArgumentNullException(nameof(visibilityManager));
            User = user ?? throw new ArgumentNullException(nameof(user));

            this.stepToStartOn = stepToStartOn ?? throw new ArgumentNullException(nameof(stepToStartOn));

            // Every step receives the visibility manager before navigation starts, so steps are
            // ready before any can be queued.
            foreach (var step in this.scopeFlow.GetAllSteps())
            {
                step.Initialize(visibilityManager);
            }

            LegacyStepTypes = StepType.FindAll();
            UIVisibilityController.Initialize(LegacyStepTypes);

            PropertyBindings = propertyBindingLocator.FindAll();

            // Start listening for steps
            stepNavigationManagement.RegisterScopeFlow(this.scopeFlow);
        }

        protected uint NavigationDisabledStack;

        public void StartFirstStep()
        {
            // stepToStartOn is set only by Initialize and cleared here, so a second call without
            // re-initializing also throws.
            if (this.stepToStartOn == null)
            {
                throw new InvalidOperationException($"[{nameof(ScopeSDK)}] Cannot call {nameof(StartFirstStep)} before initializing.");
            }

            scopeFlow.QueueStep(this.stepToStartOn, NavigationSources.FirstStep, User.PermaLink);
            this.stepToStartOn = null;
        }



        public void SetActive(bool enable)
        {
            // Enabling re-activates the current step, if any, before Tick resumes work; disabling
            // only stops Tick.
            if (enable && scopeFlow != null && scopeFlow.HasCurrentStep)
            {
                scopeFlow.CurrentStep.Activate();
            }

            IsActive = enable;
        }

        public void AutoStartVideoCards()
        {
            var videoCards = FindObjectsOfType<VideoCard>();
            foreach (var videoCard in videoCards)
            {
                videoCard.ToggleActive();
            }
        }

        private ScopeFlow.QueueableStep stepToPostProcess;

        private IStepNavigation stepNavigationManagement;

        private IVisibilityManager visibilityManager;

        private Step stepToStartOn;


        private StepLoadRequestArgs pendingStepLoadArgs;

        private ScopeFlow.QueueableStep dequeuedStep;

        public void Tick()
        {
            if (!IsActive || scopeFlow == null)
            {
                return;
            }

            // A new step is taken only when no load is pending, so dequeuedStep cannot be replaced
            // before ProcessStep uses it.
            if (pendingStepLoadArgs == null)
            {
                dequeuedStep = scopeFlow.DequeueStep();

                if (dequeuedStep != null)
                {
                    var dequeueEvent = new StepDequeuedEventArgs(
                        dequeuedStep.Step.ID,
                        dequeuedStep.NavigationSource,
                        dequeuedStep.UserPermaLink
                    );

                    StepDequeued?.Invoke(this, dequeueEvent);

                    // A step whose handler requested a skip is dropped: no load request is raised
                    // and the next tick dequeues the following step.
                    if (!dequeueEvent.SkipStepRequested)
                    {
                        pendingStepLoadArgs = new StepLoadRequestArgs(dequeuedStep.Step.ID) { Loading = true };
                        StepLoadRequested?.Invoke(this, pendingStepLoadArgs);
                    }
                }
            }

            // Handlers signal completion by setting Loading to false on the shared args; if they
            // do it inside the StepLoadRequested call, processing happens in the same tick,
            // otherwise later ticks wait here.
            if (pendingStepLoadArgs?.Loading == false)
            {
                pendingStepLoadArgs = null;
                ProcessStep();
            }

            // Animation and conditionals run on every active tick, including ticks that are
            // waiting for a load.
            scopeFlow.Animate();
            scopeFlow.CalculateConditionals();
        }

        private void ProcessStep()
        {
            var processEvent = new PreStepProcessingEventArgs(
                dequeuedStep.Step.ID,
                dequeuedStep.NavigationSource,
                dequeuedStep.UserPermaLink
            );

            PreStepProcessing?.Invoke(this, processEvent);

            // Remembered so the next LateTick can raise PostStepProcessing for this same step.
            stepToPostProcess = dequeuedStep;
            scopeFlow.StartCurrentStep(dequeuedStep);
        }

        public void LateTick()
        {
            if (stepToPostProcess != null)
            {
                var processEvent = new PostStepProcessingEventArgs(
                    stepToPostProcess.Step.ID,
                    stepToPostProcess.NavigationSource,
                    stepToPostProcess.UserPermaLink
                );

                PostStepProcessing?.Invoke(this, processEvent);
                // Cleared so each processed step is reported exactly once.
                stepToPostProcess = null;
            }
        }

        private IEnumerable<StepType> _activeStepTypes;
        public IEnumerable<StepType> ActiveStepTypes
        {
            get
            {
                if (scopeFlow != null && scopeFlow.HasCurrentStep && scopeFlow.CurrentStep.Properties.TryGetValue("StepType", out var currentStepTypeName))
                {
                    // The cache is rebuilt when empty or when its first entry's name differs from
                    // the current step's StepType property; an empty result is therefore rebuilt
                    // on every read.
                    if (_activeStepTypes == null || !_activeStepTypes.Any() || _activeStepTypes.First().Name != currentStepTypeName)
                    {
                        // Deferred LINQ: the filter runs again each time the result is enumerated,
                        // and step types with a Text3DBinding beneath them are excluded.
                        _activeStepTypes = LegacyStepTypes.Where(stepType => stepType.Name == currentStepTypeName && stepType.transform.GetComponentInChildren<Text3DBinding>() == null);
                    }
                }
                else
                {
                    // Null, not an empty sequence, when there is no current step or it has no
                    // StepType property.
                    _activeStepTypes = null;
                }

                return _activeStepTypes;
            }
        }

        public void Next(NavigationSource navigationSource, UserPermaLink permalink)
        {
            if (scopeFlow == null)
            {
                return;
            }

            // Both conditions must hold: a next step must exist and no confirmation handler may
            // cancel; otherwise only a log entry is written.
            if (stepNavigationManagement.PeekNext(out var id) && CheckProceed(id, navigationSource))
            {
                stepNavigationManagement.Next(navigationSource, permalink);

                // The sync event is raised only when the navigation is for the local user's
                // permalink; navigation for any other permalink is carried out without it.
                if (User.PermaLink.Equals(permalink))
                {
                    SendForwardStepSync?.Invoke(this, new EventArgs());
                }
            }
            else
            {
                Log(LogType.Log, nameof(Next), $"Could not navigate to the next step with id {id}.");
            }
        }

        public void Previous(NavigationSource navigationSource, UserPermaLink permalink)
        {
            if (scopeFlow == null)
            {
                return;
            }

            if (stepNavigationManagement.PeekPrevious(out var id) && CheckProceed(id, navigationSource))
            {
                stepNavigationManagement.Previous(navigationSource, permalink);

                if (User.PermaLink.Equals(permalink))
                {
                    SendBackStepSync?.Invoke(this, new EventArgs());
                }
            }
            else
            {
                Log(LogType.Log, nameof(Previous), $"Could not navigate to the previous step with id {id}.");
            }
        }

        public void NextByLinkName(NavigationSource navigationSource, string linkName, UserPermaLink permalink)
        {
            if (scopeFlow == null)
            {
                return;
            }

            // Unlike Next and Previous, link-name navigation skips StepNavigationConfirmation and
            // cannot be cancelled.
            stepNavigationManagement.NextByLinkName(linkName, navigationSource, permalink);

            if (User.PermaLink.Equals(permalink))
            {
                SendLinkNameStepSync?.Invoke(this, new LinkNameStepChangedEventArg(linkName));
            }
        }

        public void JumpTo(NavigationSource navigationSource, int stepID, UserPermaLink permalink, bool noHistory = false)
        {
            if (scopeFlow == null)
            {
                return;
            }

            // Also bypasses the confirmation check; noHistory is passed both to navigation and to
            // the sync event.
            stepNavigationManagement.GotoStep(stepID, navigationSource, permalink, noHistory);

            if (User.PermaLink.Equals(permalink))
            {
                SendJumpStepSync?.Invoke(this, new JumpStepChangedEventArg(stepID, noHistory));
            }
        }

        private bool CheckProceed(int stepId, NavigationSource navigationSource)
        {
            StepNavigationConfirmationEventArgs e = new StepNavigationConfirmationEventArgs(stepId, navigationSource);
            // Any handler can veto by setting Cancel; with no subscribers navigation proceeds.
            StepNavigationConfirmation?.Invoke(this, e);
            return !e.Cancel;
        }

        public string GetProperty(string type)
        {
            if (scopeFlow != null)
            {
                return scopeFlow.GetCurrentProperty(type);
            }

            // Without a flow, an empty string is returned rather than null, unlike GetGlobal.
            return "";
        }

        public string GetGlobal(string type)
        {
            // Null and unknown keys both return null.
            if (type != null && GlobalProperties.ContainsKey(type))
            {
                return GlobalProperties[type];
            }

            return null;
        }

        public void SetGlobal(string type, string value)
        {
            // Null, empty and whitespace-only keys are ignored; an existing key is overwritten.
            if (type != null && type.Trim() != "")
            {
                GlobalProperties[type] = value;
            }
        }

        public void SetProperty(string type, string value)
        {
            if (scopeFlow != null)
            {
                scopeFlow.SetCurrentProperty(type, value);
            }
        }

        public bool MigrationPermitted()
        {
            // Example: the default "0.0.0" compared against a newer current version yields true,
            // so migration is allowed until UpdateVersion stores the current version.
            return (BaseVersion)SDKVersion < (BaseVersion)Version.Current;
        }

        public void UpdateVersion(Version newVersion)
        {
            sdkVersion = newVersion.ToString();
        }

        public void FinishProcedure()
        {
            ProcedureFinished?.Invoke(this, EventArgs.Empty);
        }

        public static ScopeSDK AddMissingSDK()
        {
            // Always refreshes the cached instance from the scene before deciding whether to
            // create one.
            instance = FindObjectOfType<ScopeSDK>();

            if (instance == null)
            {
                // Loads a prefab named ScopeSDK from a Resources folder and throws if it is
                // absent.
                var sdkObj = Resources.Load<GameObject>("ScopeSDK");

                if (sdkObj == null)
                {
                    throw new System.Exception("ScopeSDK could not be found in resources, and could not be loaded.");
                }

                GameObject currentScene = UnityEngine.Object.Instantiate(sdkObj) as GameObject;
                // Moved to the top of its root hierarchy, renamed without the "(Clone)" suffix,
                // and stamped with the current version so MigrationPermitted returns false for it.
                currentScene.transform.SetAsFirstSibling();
                currentScene.name = "ScopeSDK";

                instance = currentScene.GetComponent<ScopeSDK>();
                instance.UpdateVersion(Version.Current);
            }

            return instance;
        }

        private void Log(LogType logType, string methodName, object message)
        {
            // Produces messages such as "[ScopeSDK] -- [Next] -- Could not navigate…".
            Debug.unityLogger.Log(logType, $"[{nameof(ScopeSDK)}] -- [{methodName}] -- {message}");
        }

        #region Coroutine Executor
        /// <summary>
        /// These explicit interface members forward to MonoBehaviour, so work started through
        /// ICoroutineExecutor runs on this component and ends when it is destroyed or its
        /// GameObject is deactivated.
        /// </summary>
        Coroutine ICoroutineExecutor.StartCoroutine(IEnumerator coroutine) => base.StartCoroutine(coroutine);

        void ICoroutineExecutor.StopCoroutine(IEnumerator coroutine) => base.StopCoroutine(coroutine);

        void ICoroutineExecutor.InvokeRepeating(string methodName, float time, float repeatRate) => base.InvokeRepeating(methodName, time, repeatRate);

        void ICoroutineExecutor.CancelInvoke(string methodName) => base.CancelInvoke(methodName);
        #endregion
    }
}
