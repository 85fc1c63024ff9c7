/*
 * Wraps one scene object so that its renderer, UI graphic, colliders, text and audio can be driven
 * through one visibility, alpha, highlight and material interface. OnEnable calls Initialize,
 * which caches the sibling components, builds an IScopeAssetRenderer wrapper when a Renderer
 * exists, applies the default visibility and resets highlight and alpha. Later property writes go
 * through that wrapper, or straight to the Graphic and colliders when there is none. Visibility
 * has two layers: the value animators write, and an override from SetVisibilityOverride that wins
 * while active; OnVisibilityChange fires only when the effective value changes. Custom materials
 * use the same layered pattern, and FindOrCreate attaches the component across a hierarchy.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{

    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class ScopeAsset : MonoBehaviour, IParentReference<ScopeAsset>
    {
        // Indicates that this object should stay hidden despite events like step end triggering
        // IgnoreChildren is whether this should pass on this visibility to all children
        [NonSerialized]
        private bool overrideVisibility = false;
        /// <summary>
        /// The override value; it is read only while overrideVisibility is true, so its stored
        /// value is irrelevant otherwise.
        /// </summary>
        [NonSerialized]
        private Visibility visibilityOverride = Visibility.Hidden;
        /// <summary>
        /// Who set the current override; it is exposed through the nullable
        /// VisibilityOverrideSource property only while an override is active.
        /// </summary>
        [NonSerialized]
        private VisibilityOverrideSource visibilityOverrideSource;

        // default this object to hidden
        [NonSerialized]
        private Visibility visibility;

        /// <summary>
        /// Lazily filled by AllAssetsInSubtree and never refreshed, so assets added under this
        /// object after the first read are not included.
        /// </summary>
        private ScopeAsset[] allAssetsInSubtree;

        [SerializeField]
        [HideInInspector]
        private Visibility defaultState = Visibility.Solid;

        /// <summary>
        /// Serialized, so it survives reloads and the first-run reset of DefaultState in Initialize
        /// happens only once per component.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private bool initialized;


        private Modality modality;
        /// <summary>
        /// -1 is the "not yet computed" marker for ParentCount; because the field is public,
        /// writing -1 back forces the next read to walk the Parent chain again.
        /// </summary>
        public int parentCount = -1;

        public System.Action<Visibility> OnVisibilityChange;

        public ScopeAsset Parent { get; set; }

        public int ParentCount
        {
            get
            {
                // The depth is computed once and kept, so later changes to Parent do not update
                // it. Example: an asset whose Parent has a Parent that has none walks two links
                // and stores 2; a root stores 0.
                if (this.parentCount == -1)
                {
                    int parentDepth = 0;
                    //For root obj (Scene Body)
                    ScopeAsset curScopeAsset = this;
                    while (curScopeAsset.Parent != null)
                    {
                        curScopeAsset = curScopeAsset.Parent;
                        parentDepth++;
                    }
                    this.parentCount = parentDepth;
                }
                return this.parentCount;
            }
        }



        public ScopeAsset[] AllAssetsInSubtree
        {
            get
            {
                if (this.allAssetsInSubtree == null)
                {
                    // Collected once from this GameObject downward in breadth-first order;
                    // SetAlphaCascading relies on this array.
                    allAssetsInSubtree = Util.FindObjectsBreadthFirst<ScopeAsset>(gameObject).ToArray();
                }
                return this.allAssetsInSubtree;
            }
        }

        public Renderer Renderer
        {
            get;
            private set;
        }

        public bool HasRenderer => Renderer != null;

        public Graphic Graphic
        {
            get;
            private set;
        }

        public Collider[] Colliders
        {
            get;
            private set;
        }

        public TextMeshPro Text
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns true when Colliders is null, empty, or every entry is null (for example
        /// destroyed colliders), and false as soon as one live collider is found.
        /// </summary>
        public bool AreCollidersNullOrEmpty()
        {
            if (Colliders != null)
            {
                foreach (var c in Colliders)
                {
                    if (c != null)
                        return false;
                }
            }

            return true;
        }

        public AbstractRecorder Tracker
        {
            get;
            set;
        }

        /// <summary>
        /// False on this class, so DefaultState, modality and custom-material pushes all skip their
        /// mode-specific paths unless a derived type returns true.
        /// </summary>
        public virtual bool IsModeable => false;

        public Modality Modality
        {
            get => modality;
            set
            {
                // Writing the same modality again does nothing, so the renderer wrapper is
                // reconfigured only on a real change.
                if (modality != value)
                {
                    modality = value;
                    ConfigureModality();
                }
            }
        }

        // MAKE SURE YOU CALL ConfigureVisibility() WHENEVER EDITING THIS
        public virtual Visibility DefaultState
        {
            // Nested choice: a modeable asset in Device modality reports DeviceVisibility, a
            // modeable asset in any other modality reports StandaloneVisibility, and a
            // non-modeable asset reports the serialized defaultState.
            get => IsModeable ? Modality == Modality.Device ? DeviceVisibility : StandaloneVisibility : defaultState;
            set
            {
                // For modeable assets the default comes from the per-mode properties, so writes
                // here are silently dropped.
                if (IsModeable)
                    return;
                defaultState = value;
            }
        }

        public Visibility DeviceVisibility { get; set; } = Visibility.Solid;

        public Visibility StandaloneVisibility { get; set; } = Visibility.Solid;

        public bool OverrideParentVisibility { get; set; }

        public Visibility Visibility
        {
            // default behavior in Scope is that visibility is determined by the current step and animation
            get => this.overrideVisibility ? this.visibilityOverride : this.visibility;

            // set should only be called by animators
            set => TryFireVisibilityChangeEvent(() =>
            {
                // The underlying value is always stored, even under an override, so clearing the
                // override later re-applies whatever animators last wrote.
                this.visibility = value;
                if (!this.overrideVisibility)
                {
                    this.ConfigureVisibility(this.visibility);
                }
            });
        }

        public VisibilityOverrideSource? VisibilityOverrideSource
        {
            // Null means no override is active; otherwise it is the source passed to the last
            // SetVisibilityOverride call.
            get => this.overrideVisibility ? (VisibilityOverrideSource?)visibilityOverrideSource : null;
        }

        #region CustomMaterial-Related Members
        public Material DefaultCustomDeviceMaterial
        {
            get; set;
        }

        public Material DefaultCustomStandaloneMaterial
        {
            get; set;
        }

        public Material CustomDeviceMaterial
        {
            // While a material override is active, both per-mode getters return the same override
            // material instead of their own.
            get => isCustomMaterialOverridden ? customMaterialOverride : customDeviceMaterial;
            set
            {
                customDeviceMaterial = value;

                // With an override active, the new per-mode material is stored but not pushed, and
                // it takes effect once ClearCustomMaterialOverride runs.
                if (!isCustomMaterialOverridden)
                {
                    ConfigureCustomDeviceMaterial();
                }
            }
        }

        public Material CustomStandaloneMaterial
        {
            get => isCustomMaterialOverridden ? customMaterialOverride : customStandaloneMaterial;
            set
            {
                customStandaloneMaterial = value;

                if (!isCustomMaterialOverridden)
                {
                    ConfigureCustomStandaloneMaterial();
                }
            }
        }

        public VisibilityOverrideSource? CustomMaterialOverrideSource
        {
            get => isCustomMaterialOverridden ? (VisibilityOverrideSource?)customMaterialOverrideSource : null;
        }

        public Material CustomMaterialOverride => customMaterialOverride;

        #endregion CustomMaterial-Related Members

        // Used in the SDK Plugin only to get rid of any animatingproperties that may have been
        // left over if the preview playback was cancelled. Usually would never get stuck since
        // CoroutineRecorder will remove finished animations.
        // Instead of calling this externally, it's better to increase authoring ergonomics
        // by performing the operation in AbstractRecorder's CacheScopeAsset() method.
        public void ClearAnimationEffects()
        {
            // Re-caching before Clear lets the recorder reset state for this asset even if it was
            // attached after Initialize ran.
            if (Tracker != null)
            {
                Tracker.CacheScopeAsset(this);
                Tracker.Clear(); //This stops AnimatingProperties from being stale
            }
            // Clear highlight and full opacity are the neutral effect values; both setters forward
            // them to the renderer wrapper and Graphic.
            HighlightColor = Color.clear;
            Alpha = 1.0f;
        }

        private Color highlightColor = Color.clear;
        public Color HighlightColor
        {
            get => highlightColor;
            set
            {
                // The renderer wrapper always receives the value, while the Graphic colour is only
                // written when it differs from the stored highlight; since the field starts at
                // Color.clear, an initial clear write leaves the Graphic colour untouched.
                if (scopeAssetRenderer != null)
                {
                    scopeAssetRenderer.HighlightColor = value;
                }

                if (HasGraphic && highlightColor != value)
                {
                    Graphic.color = value;
                }

                highlightColor = value;
            }
        }

        private float alpha = 1.0f;
        public float Alpha
        {
            get => alpha;
            set
            {
                // Only the alpha channel of the Graphic colour is replaced, keeping its RGB, and
                // only when the new alpha differs from the stored one.
                if (HasRenderer)
                {
                    scopeAssetRenderer.Alpha = value;
                }

                if (Graphic != null && alpha != value)
                {
                    var color = Graphic.color;
                    color.a = value;
                    Graphic.color = color;
                }

                alpha = value;
            }
        }

        public void SetAlphaCascading(float alpha)
        {
            // Applies to this asset and every descendant in the cached subtree, because the
            // breadth-first list includes the starting object's own component.
            foreach (ScopeAsset asset in AllAssetsInSubtree)
            {
                asset.Alpha = alpha;
            }

        }

        public static bool IsEligible(GameObject obj)
        {
            // GetComponentsInChildren also searches the object itself, so the object qualifies
            // only when neither it nor any descendant has an IScopeTrackable component.
            var trackables = obj.GetComponentsInChildren<IScopeTrackable>();
            return trackables.IsNullOrEmpty();
        }

        public static ScopeAsset FindOrCreate(GameObject obj, bool addRecorder = true, bool ignoreRendereable = false, bool recurseChildren = true)
        {
            return FindOrCreate<ScopeAsset>(obj, addRecorder, ignoreRendereable, recurseChildren);
        }

        /// <summary>
        /// Returns only the component on obj itself, which may be null; children are handled for
        /// their side effect. Example: obj with no Renderer and addRecorder true gets a component,
        /// while a child with no Renderer or Graphic gets none because recursion passes addRecorder
        /// false, unless ignoreRendereable is true.
        /// </summary>
        public static T FindOrCreate<T>(GameObject obj, bool addRecorder, bool ignoreRendereable, bool recurseChildren) where T : ScopeAsset
        {
            T sa = obj.GetComponent<T>();

            bool hasRendereable = obj.GetComponent<Renderer>() != null || obj.GetComponent<UnityEngine.UI.Graphic>() != null;
            // TextMeshPro sub-mesh objects are skipped, so text is wrapped at its main TextMeshPro
            // object only.
            bool isSubmesh = obj.GetComponent<TMP_SubMesh>() != null;

            if (sa == null && IsEligible(obj) && (hasRendereable || addRecorder || ignoreRendereable) && !isSubmesh)
            {
                // AddComponent runs OnEnable and thus Initialize when the object is active, before
                // Alpha is set on the next line.
                sa = obj.AddComponent<T>();
                sa.Alpha = 1.0f;
            }


            if (recurseChildren)
            {
                foreach (Transform o in obj.transform)
                {
                    FindOrCreate<T>(o.gameObject, false, ignoreRendereable, recurseChildren);
                }
            }

            return sa;
        }

        public bool HasGraphic
        {
            get;
            private set;
        }

        public bool HasCollider
        {
            get;
            private set;
        }

        private void OnEnable()
        {
            // With ExecuteInEditMode this also runs in the editor, so caches and renderer wrappers
            // are rebuilt whenever the component is enabled there.
            Initialize();
        }

        public void Initialize()
        {
            // Order matters: components must be cached before AddRendererComponents reads
            // HasRenderer, Text and the custom materials, and the wrapper must exist before
            // Visibility is applied below.
            Tracker = GetComponent<AbstractRecorder>();

            if (Tracker)
            {
                Tracker.CacheScopeAsset(this);
            }

            Renderer = GetComponent<Renderer>();
            Graphic = GetComponent<Graphic>();
            Text = GetComponent<TextMeshPro>();
            Colliders = GetComponents<Collider>();

            HasGraphic = Graphic != null;
            HasCollider = !AreCollidersNullOrEmpty();
            // The renderer wrapper does not exist yet on first run, so these setters only store
            // the materials, which are then handed to the wrapper's constructor in
            // AddRendererComponents.
            CustomDeviceMaterial = DefaultCustomDeviceMaterial;
            CustomStandaloneMaterial = DefaultCustomStandaloneMaterial;

            AddRendererComponents();

            // The visibility applied here is the value DefaultState has before the first-run reset
            // below.
            Visibility = DefaultState;
            if (!initialized)
            {
                // On a component's first initialization the serialized default is forced to Solid;
                // for modeable assets this write is ignored by the DefaultState setter.
                DefaultState = Visibility.Solid;
                initialized = true;
            }

            ClearAnimationEffects();
        }

        private void AddRendererComponents()
        {
            if (!HasRenderer && !HasGraphic)
            {
                return;
            }

            // The wrapper is built once per component lifetime; a TextMeshPro object gets the
            // text-specific wrapper, everything else the ghost and highlight effect wrapper with
            // both custom materials.
            if (HasRenderer && scopeAssetRenderer == null)
            {
                if (Text == null)
                {
                    scopeAssetRenderer = new ScopeAssetRenderer(
                        Renderer,
                        new GhostEffectRenderer(Renderer),
                        new HighlightEffectRenderer(Renderer),
                        CustomStandaloneMaterial,
                        CustomDeviceMaterial
                    );
                }
                else
                {
                    scopeAssetRenderer = new ScopeTextAssetRenderer(Text);
                }
            }

            // Force these onto their effect defaults
            ClearAnimationEffects();
        }

        private IScopeAssetRenderer scopeAssetRenderer;

        public bool TryMakeColorAnimationStrategy(Core.ITimeProvider timeProvider, out IColorAnimationStrategy strategy)
        {
            // The missing initialization is only logged; execution continues and the result
            // depends on whether a renderer wrapper already exists.
            if (!initialized)
            {
                Debug.LogException(new System.InvalidOperationException("[ScopeAsset] -- Initialize ScopeAsset first"));
            }

            // Without a renderer wrapper, for example a Graphic-only asset, strategy is null and
            // the method returns false.
            strategy = scopeAssetRenderer?.MakeColorAnimationStrategy(timeProvider);
            return strategy != null;
        }


        private AudioSource[] _audioSources;
        private AudioSource[] AudioSources
        {
            get
            {
                if (_audioSources == null)
                {
                    // Includes inactive children and is cached after the first call, so audio
                    // sources added later are never played.
                    _audioSources = gameObject.GetComponentsInChildren<AudioSource>(true);
                }
                return _audioSources;
            }
        }

        public void PlayAudio()
        {
            foreach (var audioSource in AudioSources)
            {
                // Sources on inactive objects or disabled components are skipped at play time even
                // though they are in the cached list.
                if (audioSource.isActiveAndEnabled)
                {
                    audioSource.Play();
                }
            }
        }

        public void SetVisibilityOverride(bool overrideVisibility, Visibility visibility, VisibilityOverrideSource source = Scope.VisibilityOverrideSource.User)
        {
            // The change is wrapped so OnVisibilityChange fires only if the effective visibility
            // differs afterward; for example, overriding to Hidden an asset that already shows
            // Hidden raises nothing.
            TryFireVisibilityChangeEvent(() =>
            {
                this.overrideVisibility = overrideVisibility;
                this.visibilityOverride = visibility;
                this.visibilityOverrideSource = source;

                // Applies the effective value, so turning the override off re-applies the stored
                // animator visibility.
                this.ConfigureVisibility(this.Visibility);
            });
        }

        public void ClearVisibilityOverride()
        {
            // The Hidden argument is ignored once the override flag is false.
            this.SetVisibilityOverride(false, Visibility.Hidden, Scope.VisibilityOverrideSource.User);
        }

        public void OverrideCustomMaterial(Material material, VisibilityOverrideSource source = Scope.VisibilityOverrideSource.User)
        {
            SetCustomMaterialOverride(true, material, source);
        }

        public void ClearCustomMaterialOverride()
        {
            SetCustomMaterialOverride(false);
        }

        private void SetCustomMaterialOverride(bool shouldOverride, Material material = null, VisibilityOverrideSource source = Scope.VisibilityOverrideSource.User)
        {
            // Clearing passes a null material, and the per-mode getters then fall back to their
            // own materials, which are pushed again below.
            isCustomMaterialOverridden = shouldOverride;
            customMaterialOverride = material;
            customMaterialOverrideSource = source;

            ConfigureCustomDeviceMaterial();
            ConfigureCustomStandaloneMaterial();
        }

        public void CloneSharedMaterials()
        {
            scopeAssetRenderer?.CloneSharedMaterials();
        }

        [NonSerialized]
        bool isCustomMaterialOverridden;

        [NonSerialized]
        Material customMaterialOverride;

        VisibilityOverrideSource customMaterialOverrideSource;

        Material customDeviceMaterial;

        Material customStandaloneMaterial;

        private void ConfigureModality()
        {
            // Modality only matters to modeable assets that have a Renderer and therefore a
            // renderer wrapper.
            if (!IsModeable || !HasRenderer)
            {
                return;
            }

            scopeAssetRenderer.Modality = Modality;
        }

        private void ConfigureCustomDeviceMaterial()
        {
            if (!IsModeable || scopeAssetRenderer == null)
            {
                return;
            }

            scopeAssetRenderer.CustomDeviceMaterial = this.CustomDeviceMaterial;
        }


        private void ConfigureCustomStandaloneMaterial()
        {
            if (!IsModeable || scopeAssetRenderer == null)
            {
                return;
            }
            scopeAssetRenderer.CustomStandaloneMaterial = this.CustomStandaloneMaterial;
        }

        private void ConfigureVisibility(Visibility visibility)
        {
            var graphic = Graphic;
            var colliders = Colliders;
            // Only Hidden disables components; every other visibility value keeps the Graphic and
            // colliders enabled.
            bool enableComponent = visibility != Visibility.Hidden;

            // A Renderer takes priority, and the wrapper decides how each visibility looks; the
            // Graphic is toggled only when there is no Renderer.
            if (HasRenderer)
            {
                scopeAssetRenderer.Visibility = visibility;
            }
            else if (graphic != null && graphic.enabled != enableComponent)
            {
                graphic.enabled = enableComponent;
            }

            if (colliders != null && colliders.Length > 0)
            {
                // Colliders follow visibility in both branches, so hidden assets stop receiving
                // physics hits and raycasts.
                foreach (var collider in colliders)
                {
                    if (collider.enabled != enableComponent)
                    {
                        collider.enabled = enableComponent;
                    }
                }
            }
        }

        private void TryFireVisibilityChangeEvent(Action maybeChangeVis)
        {
            // Reads the effective Visibility property before and after, so a change hidden behind
            // an active override raises no event.
            var oldVis = Visibility;
            maybeChangeVis();
            var newVis = Visibility;

            if (oldVis != newVis)
            {
                OnVisibilityChange?.Invoke(newVis);
            }
        }
    }
}
