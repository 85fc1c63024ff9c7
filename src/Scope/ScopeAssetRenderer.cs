/*
 * Drives how a Unity Renderer's material slots look as alpha, visibility and modality change. The
 * constructor takes the renderer's shared materials and derives a transparent counterpart for each
 * slot, plus one for each optional custom standalone and device material. Each setter updates its
 * state and then calls UpdateMaterialAssignment, which picks the opaque set at alpha 1 or above
 * and the transparent set below it, unless the object is ghosted. Alpha reaches the transparent
 * materials through per-material alpha strategies, and renderers are disabled at alpha 0 or when
 * ghosted. CloneSharedMaterials swaps in copies so that color writes stay off the original assets,
 * and every MaterialColorAnimationStrategy handed out is kept so later custom-material changes can
 * be swapped into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scope.Core;
using UnityEngine;

namespace Scope
{
    public class ScopeAssetRenderer : IScopeAssetRenderer
    {
        /// <summary>
        /// Set once by CloneSharedMaterials. While it is true, any custom material assigned later
        /// is cloned at once so it matches the already-cloned defaults.
        /// </summary>
        private bool hasClonedSharedMaterials;
        /// <summary>
        /// Per-slot opaque materials: at first the renderer's shared materials, and copies of them
        /// after CloneSharedMaterials. Its length fixes the slot count of every custom array.
        /// </summary>
        private Material[] defaultMaterials;
        /// <summary>
        /// Same length as defaultMaterials. Slot i is either the same object as
        /// defaultMaterials[i], when its shader is already transparent, or a separate copy made by
        /// TransparentVersionOf.
        /// </summary>
        private Material[] transparentMaterials;
        /// <summary>
        /// Index-aligned with transparentMaterials, with null where the material has neither _Alpha
        /// nor _Color. The strategies hold no material, so they stay valid after slots are replaced
        /// by clones.
        /// </summary>
        private readonly IAlphaStrategy[] transparentMaterialAlphaStrategies;
        /// <summary>
        /// Every slot holds the same custom material, so it covers all sub-meshes. The array is
        /// allocated the first time a non-null custom standalone material is set.
        /// </summary>
        private Material[] customStandaloneMaterials;
        private Material[] customStandaloneTransparentMaterials;
        private Material[] customDeviceMaterials;
        private Material[] customDeviceTransparentMaterials;
        private IAlphaStrategy customDeviceAlphaStrategy;
        private IAlphaStrategy customStandaloneAlphaStrategy;
        private readonly Renderer renderer;
        /// <summary>
        /// Every Renderer on the renderer's GameObject, including renderer itself;
        /// SetRenderersEnabled toggles all of them together.
        /// </summary>
        private readonly Renderer[] allRenderers;
        private readonly IGhostEffectRenderer ghostEffectRenderer;
        private readonly IHighlightEffectRenderer highlightRenderer;
        private float alpha = 1;
        /// <summary>
        /// Starts as NotInitialized so that the first assignment of any other value passes the
        /// change check and runs the updates.
        /// </summary>
        private Visibility visibility = Visibility.NotInitialized;
        private Modality modality;
        /// <summary>
        /// Maps a custom material to its transparent version, so switching back to an earlier
        /// custom material reuses the same transparent object instead of making another copy.
        /// </summary>
        private Dictionary<Material, Material> transparentMaterialHistory;
        private Material customStandaloneTransparentMaterial;
        private Material customStandaloneMaterial;
        private Material customDeviceTransparentMaterial;
        private Material customDeviceMaterial;
        /// <summary>
        /// Maps an original custom material to its clone pair, so assigning that original again
        /// after cloning reuses the earlier clones instead of copying again.
        /// </summary>
        private Dictionary<Material, (Material, Material)> cloneMaterialHistory;

        /// <summary>
        /// Every strategy handed out by MakeColorAnimationStrategy, kept so that custom-material
        /// changes can be swapped into each of them.
        /// </summary>
        private List<MaterialColorAnimationStrategy> colorAnimationStrategies =
            new List<MaterialColorAnimationStrategy>();

        public ScopeAssetRenderer(
            Renderer renderer,
            IGhostEffectRenderer ghostEffectRenderer,
            IHighlightEffectRenderer highlightEffectRenderer,
            Material customStandaloneMaterial,
            Material customDeviceMaterial
        )
        {
            if (renderer == null) throw new ArgumentNullException(nameof(renderer));
            this.renderer = renderer;
            allRenderers = renderer.GetComponents<Renderer>();
            this.ghostEffectRenderer = ghostEffectRenderer ??
                                       throw new ArgumentNullException(nameof(ghostEffectRenderer));
            highlightRenderer = highlightEffectRenderer ??
                                throw new ArgumentNullException(nameof(highlightEffectRenderer));

            defaultMaterials = renderer.sharedMaterials;
            // Alpha strategies are chosen from the transparent versions, because those are the
            // materials whose alpha changes.
            transparentMaterials = CreateTransparentMaterials(renderer.sharedMaterials);
            transparentMaterialAlphaStrategies = GetAlphaStrategies(transparentMaterials);

            // Assigned through the properties so their setters build the transparent versions and
            // slot arrays. A null argument leaves the field null and skips that work, because the
            // change check fails.
            CustomStandaloneMaterial = customStandaloneMaterial;
            CustomDeviceMaterial = customDeviceMaterial;
        }

        public Color HighlightColor
        {
            set => highlightRenderer.SetColor(value);
        }

        public float Alpha
        {
            get => alpha;
            set
            {
                // Only a different value runs the updates. Order matters: the transparent
                // materials get the new alpha before UpdateMaterialAssignment can switch the
                // renderer to them. For example, going from 1 to 0.5 assigns a transparent set
                // that already carries alpha 0.5.
                if (alpha != value)
                {
                    alpha = value;
                    ghostEffectRenderer.SetAlpha(alpha);
                    highlightRenderer.SetAlpha(alpha);
                    UpdateTransparentMaterialAlpha(alpha);
                    UpdateRenderersEnabled();
                    UpdateMaterialAssignment();
                }
            }
        }

        public Visibility Visibility
        {
            get => visibility;
            set
            {
                if (visibility != value)
                {
                    // Captured before the field changes so that UpdateGhosting can detect entering
                    // or leaving Ghosted.
                    var wasGhosted = visibility == Visibility.Ghosted;
                    visibility = value;
                    UpdateRenderersEnabled();
                    // Must run before UpdateMaterialAssignment. Entering Ghosted assigns the ghost
                    // materials, which UpdateMaterialAssignment then leaves alone; leaving Ghosted
                    // lets it restore the normal set.
                    UpdateGhosting(wasGhosted);
                    UpdateMaterialAssignment();
                }
            }
        }

        public Modality Modality
        {
            get => modality;
            set
            {
                if (modality != value)
                {
                    modality = value;
                    UpdateMaterialAssignment();
                }
            }
        }

        private Dictionary<Material, Material> TransparentMaterialHistory =>
            transparentMaterialHistory ?? (transparentMaterialHistory = new Dictionary<Material, Material>());

        /// <summary>
        /// The custom standalone material to use for animation when standalone.
        /// Set null to indicate that the default material should be used.
        /// </summary>
        public Material CustomStandaloneMaterial
        {
            get => customStandaloneMaterial;
            set
            {
                // After cloning, the field holds the clone. Assigning the original again therefore
                // counts as a change, and it is resolved through the two history caches.
                if (customStandaloneMaterial != value)
                {
                    var oldMaterial = customStandaloneMaterial;
                    var oldTransparent = customStandaloneTransparentMaterial;
                    customStandaloneMaterial = value;
                    if (value == null)
                    {
                        customStandaloneTransparentMaterial = null;
                    }
                    else if (TransparentMaterialHistory.TryGetValue(value, out var transparent))
                    {
                        customStandaloneTransparentMaterial = transparent;
                    }
                    else
                    {
                        customStandaloneTransparentMaterial = TransparentVersionOf(value);
                        TransparentMaterialHistory[value] = customStandaloneTransparentMaterial;
                    }
                    // Strategies take the material as a parameter, so a strategy chosen here still
                    // works after the transparent version is replaced by its clone below.
                    customStandaloneAlphaStrategy = value != null
                        ? GetAlphaStrategy(customStandaloneTransparentMaterial)
                        : null;

                    var materialCount = defaultMaterials.Length;
                    if (customStandaloneMaterials == null)
                    {
                        customStandaloneMaterials = new Material[materialCount];
                        customStandaloneTransparentMaterials = new Material[materialCount];
                    }

                    // Every slot gets the same material, so the arrays match the slot count taken
                    // from defaultMaterials.
                    for (var i = 0; i < materialCount; i++)
                    {
                        customStandaloneMaterials[i] = customStandaloneMaterial;
                        customStandaloneTransparentMaterials[i] = customStandaloneTransparentMaterial;
                    }

                    // Once the shared materials have been cloned, the new custom material is
                    // cloned too, so color animation writes to the copy. This replaces both fields
                    // with the clones.
                    if (hasClonedSharedMaterials && customStandaloneMaterial != null)
                    {
                        CloneCustomStandaloneMaterial();
                    }

                    // Applies the current alpha to the transparent version actually in use after
                    // cloning, so a material set while Alpha is 0.5 shows at 0.5 at once.
                    customStandaloneAlphaStrategy?.SetAlpha(customStandaloneTransparentMaterial, Alpha);

                    // Evaluated after the fields hold the new material. The old one stays animated
                    // only if it still appears elsewhere, for example as a default slot or as the
                    // device material.
                    var isOldAnimationTarget = GetAnimationTargetMaterials().Contains(oldMaterial);
                    var isOldTransparentStillAnimTarget = GetAnimationTargetMaterials()
                        .Contains(oldTransparent);
                    // Each existing strategy drops the old material and adopts the new one. A
                    // second call does the same for the transparent version.
                    foreach (var strategy in colorAnimationStrategies)
                    {
                        strategy.SwapMaterial(oldMaterial, customStandaloneMaterial, isOldAnimationTarget);
                        strategy.SwapMaterial(
                            oldTransparent,
                            customStandaloneTransparentMaterial,
                            isOldTransparentStillAnimTarget
                        );
                    }

                    UpdateMaterialAssignment();
                }
            }
        }

        /// <summary>
        /// Mirrors CustomStandaloneMaterial for the device modality. It uses its own fields, arrays
        /// and alpha strategy but shares the transparent and clone caches.
        /// </summary>
        public Material CustomDeviceMaterial
        {
            get => customDeviceMaterial;
            set
            {
                if (customDeviceMaterial != value)
                {
                    var oldMaterial = customDeviceMaterial;
                    var oldTransparent = customDeviceTransparentMaterial;
                    customDeviceMaterial = value;
                    if (value == null)
                    {
                        customDeviceTransparentMaterial = null;
                    }
                    else if (TransparentMaterialHistory.TryGetValue(value, out var transparent))
                    {
                        customDeviceTransparentMaterial = transparent;
                    }
                    else
                    {
                        customDeviceTransparentMaterial = TransparentVersionOf(value);
                        TransparentMaterialHistory[value] = customDeviceTransparentMaterial;
                    }

                    customDeviceAlphaStrategy = value != null
                        ? GetAlphaStrategy(customDeviceTransparentMaterial)
                        : null;

                    var materialCount = defaultMaterials.Length;
                    if (customDeviceMaterials == null)
                    {
                        customDeviceMaterials = new Material[materialCount];
                        customDeviceTransparentMaterials = new Material[materialCount];
                    }

                    for (var i = 0; i < materialCount; i++)
                    {
                        customDeviceMaterials[i] = customDeviceMaterial;
                        customDeviceTransparentMaterials[i] = customDeviceTransparentMaterial;
                    }

                    if (hasClonedSharedMaterials && customDeviceMaterial != null)
                    {
                        CloneCustomDeviceMaterial();
                    }

                    customDeviceAlphaStrategy?.SetAlpha(customDeviceTransparentMaterial, Alpha);

                    var isOldAnimationTarget = GetAnimationTargetMaterials().Contains(oldMaterial);
                    var isOldTransparentStillAnimTarget = GetAnimationTargetMaterials()
                        .Contains(oldTransparent);
                    foreach (var strategy in colorAnimationStrategies)
                    {
                        strategy.SwapMaterial(oldMaterial, customDeviceMaterial, isOldAnimationTarget);
                        strategy.SwapMaterial(
                            oldTransparent,
                            customDeviceTransparentMaterial,
                            isOldTransparentStillAnimTarget
                        );
                    }

                    UpdateMaterialAssignment();
                }
            }
        }

        /// <summary>
        /// Lists every material whose color may be animated: all default and transparent slots,
        /// plus each custom material and its transparent version when set. It can yield the same
        /// object twice, such as a slot whose transparent version is the default itself. Because it
        /// is lazy, it reflects the fields at the moment it is iterated.
        /// </summary>
        private IEnumerable<Material> GetAnimationTargetMaterials()
        {
            foreach (var material in defaultMaterials) yield return material;
            foreach (var material in transparentMaterials) yield return material;
            if (CustomStandaloneMaterial != null)
            {
                yield return CustomStandaloneMaterial;
                yield return customStandaloneTransparentMaterial;
            }

            if (CustomDeviceMaterial != null)
            {
                yield return CustomDeviceMaterial;
                yield return customDeviceTransparentMaterial;
            }
        }

        public IColorAnimationStrategy MakeColorAnimationStrategy(ITimeProvider timeProvider)
        {
            // Clones first so the strategy records and animates the copies. Distinct is required
            // because the strategy adds each material to a dictionary, which throws on a duplicate
            // key.
            CloneSharedMaterials();
            var materials = GetAnimationTargetMaterials().Distinct();
            var strategy = new MaterialColorAnimationStrategy(timeProvider, materials);
            colorAnimationStrategies.Add(strategy);
            return strategy;
        }

        public void CloneSharedMaterials()
        {
            // The flag makes every later call do nothing.
            if (hasClonedSharedMaterials) return;

            for (var i = 0; i < defaultMaterials.Length; i++)
            {
                (defaultMaterials[i], transparentMaterials[i]) = CloneMaterialPair(defaultMaterials[i],
                    transparentMaterials[i]);
            }

            // The custom arrays exist here, because setting a non-null custom material earlier
            // allocated them.
            if (CustomStandaloneMaterial != null)
            {
                CloneCustomStandaloneMaterial();
            }

            if (CustomDeviceMaterial != null)
            {
                CloneCustomDeviceMaterial();
            }

            // Reassigns so that the renderer uses the clones. Custom materials set after the flag
            // is raised are cloned by their setters.
            UpdateMaterialAssignment();

            hasClonedSharedMaterials = true;
        }

        /// <summary>
        /// Writes alpha into the material's main color and keeps red, green and blue.
        /// </summary>
        private class ColorAlphaChannelStrategy : IAlphaStrategy
        {
            public void SetAlpha(Material material, float alpha)
            {
                var color = material.color;
                material.color = new Color(
                    color.r,
                    color.g,
                    color.b,
                    alpha
                );
            }
        }

        private class AlphaFloatStrategy : IAlphaStrategy
        {
            public void SetAlpha(Material material, float alpha)
            {
                material.SetFloat("_Alpha", alpha);
            }
        }

        /// <summary>
        /// Animates material colors toward a target. It remembers each material's color at creation
        /// for resetting, and its color at RecordLerpSourceColors as the lerp start. SwapMaterial
        /// lets materials change during an animation.
        /// </summary>
        private class MaterialColorAnimationStrategy : IColorAnimationStrategy
        {
            private readonly ITimeProvider timeProvider;
            /// <summary>
            /// Keeps entries even for materials later removed from currentMaterials, so
            /// ResetInitialColors restores them too.
            /// </summary>
            private readonly Dictionary<Material, Color> materialToInitialColor = new Dictionary<Material, Color>();

            private readonly Dictionary<Material, Color> materialToLerpSourceColor =
                new Dictionary<Material, Color>();

            private bool sourceColorsRecorded;

            /// <summary>
            /// The materials that LerpColors currently writes to.
            /// </summary>
            private readonly LinkedList<Material> currentMaterials;

            /// <summary>
            /// Frame, factor and target of the latest LerpColors call. SwapMaterial uses them to
            /// bring a material added in that same frame to the same state.
            /// </summary>
            private int lastLerpedFrame;
            private float lastFactor;
            private Color lastTargetColor;

            public MaterialColorAnimationStrategy(ITimeProvider timeProvider, IEnumerable<Material> materials)
            {
                this.timeProvider = timeProvider ?? throw new ArgumentNullException(nameof(timeProvider));
                foreach (var material in materials)
                {
                    materialToInitialColor.Add(material, material.color);
                }

                currentMaterials = new LinkedList<Material>(materialToInitialColor.Keys);
            }

            public void RecordLerpSourceColors()
            {
                foreach (var material in currentMaterials)
                {
                    // Must run before LerpColors, whose dictionary lookups throw for any material
                    // that has no recorded source color.
                    materialToLerpSourceColor.Add(material, material.color);
                }

                sourceColorsRecorded = true;
            }

            public void LerpColors(Color targetColor, float factor)
            {
                lastLerpedFrame = timeProvider.FrameCount;
                lastFactor = factor;
                lastTargetColor = targetColor;

                foreach (var material in currentMaterials)
                {
                    var sourceColor = materialToLerpSourceColor[material];
                    // Every lerp starts from the recorded source color, not the current one, so
                    // repeated calls don't compound. For example, factor 0.5 twice gives the same
                    // color twice.
                    material.color = Util.LerpPreserveAlpha(sourceColor, targetColor, factor);
                }
            }

            public void ResetInitialColors()
            {
                foreach (var kvp in materialToInitialColor)
                {
                    kvp.Key.color = kvp.Value;
                }
            }

            /// <summary>
            /// Adds the new material to tracking if it is missing and can drop the old one. A
            /// material that is still a target elsewhere stays in currentMaterials, so another slot
            /// using it keeps animating.
            /// </summary>
            public void SwapMaterial(Material oldMaterial, Material newMaterial, bool isOldStillAnimationTarget)
            {
                if (newMaterial != null)
                {
                    if (!materialToInitialColor.ContainsKey(newMaterial))
                    {
                        materialToInitialColor.Add(newMaterial, newMaterial.color);
                    }

                    // A material added after RecordLerpSourceColors takes its current color as its
                    // source, so it can be lerped like the others.
                    if (sourceColorsRecorded && !materialToLerpSourceColor.ContainsKey(newMaterial))
                    {
                        materialToLerpSourceColor.Add(newMaterial, newMaterial.color);
                    }

                    if (!currentMaterials.Contains(newMaterial))
                    {
                        currentMaterials.AddLast(newMaterial);
                    }

                    // If LerpColors already ran this frame with a positive factor, the new
                    // material is lerped at once so it matches the materials already lerped.
                    if (timeProvider.FrameCount == lastLerpedFrame && lastFactor > 0)
                    {
                        var sourceColor = materialToLerpSourceColor[newMaterial];
                        newMaterial.color = Util.LerpPreserveAlpha(sourceColor, lastTargetColor, lastFactor);
                    }
                }

                if (oldMaterial != null && !isOldStillAnimationTarget)
                {
                    currentMaterials.Remove(oldMaterial);
                }
            }
        }


        /// <summary>
        /// Null slots stay null, because TransparentVersionOf returns null for them.
        /// </summary>
        private Material[] CreateTransparentMaterials(Material[] materials)
        {
            var transparentMaterials = new Material[materials.Length];
            for (var i = 0; i < materials.Length; i++)
            {
                transparentMaterials[i] = TransparentVersionOf(materials[i]);
            }

            return transparentMaterials;
        }

        /// <summary>
        /// Returns the original itself when its shader is listed as transparent, or as configurable
        /// with alpha blending already on. Otherwise it returns a new instance, either reconfigured
        /// for alpha blending or given a transparent shader from ShaderLookup. CloneMaterialPair
        /// compares the result with the original to tell whether a separate material exists.
        /// </summary>
        private Material TransparentVersionOf(Material original)
        {
            if (original == null) return null;
            Material transparent;
            var shader = original.shader;
            if (ShaderLookup.TransparentShaders.Contains(shader.name))
            {
                // Already transparent, return the same material
                transparent = original;
            }
            else if (ShaderLookup.ConfigurableTransparentShaders.Contains(shader.name))
            {
                // Make the material transparent in place
                if (original.IsKeywordEnabled("_ALPHABLEND_ON"))
                {
                    // Already transparent, use original
                    transparent = original;
                }
                else
                {
                    // Copy and make transparent
                    transparent = UnityEngine.Object.Instantiate(original);
                    // Sets up standard alpha blending: the source is weighted by its alpha and the
                    // destination by one minus it, depth writes are off, and the transparent
                    // render queue draws it after opaque geometry.
                    transparent.SetOverrideTag("RenderType", "Transparent");
                    // Based on standard shader inspector logic
                    transparent.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    transparent.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    transparent.SetInt("_ZWrite", 0);
                    transparent.DisableKeyword("_ALPHATEST_ON");
                    transparent.EnableKeyword("_ALPHABLEND_ON");
                    transparent.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    transparent.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                }
            }
            else
            {
                // Copy and assign transparent shader
                transparent = UnityEngine.Object.Instantiate(original);
                transparent.shader = ShaderLookup.MaybeGetTransparentVersionOfShaderNamed(
                    shader.name,
                    "Scope/Basic Transparent" // Fallback for untested shaders.
                );
                // Use the render queue of the assigned shader.
                transparent.renderQueue = -1;
            }

            return transparent;
        }

        private IAlphaStrategy[] GetAlphaStrategies(Material[] materials)
        {
            var strategies = new IAlphaStrategy[materials.Length];
            for (var i = 0; i < materials.Length; i++)
            {
                strategies[i] = GetAlphaStrategy(materials[i]);
            }

            return strategies;
        }

        private IAlphaStrategy GetAlphaStrategy(Material transparentMaterial)
        {
            if (transparentMaterial == null) return null;

            // When a material has both properties, _Alpha takes precedence over _Color.
            if (transparentMaterial.HasProperty("_Alpha"))
            {
                return new AlphaFloatStrategy();
            }

            if (transparentMaterial.HasProperty("_Color"))
            {
                return new ColorAlphaChannelStrategy();
            }

            // A material with neither property gets no strategy. Alpha changes then skip it,
            // though it is still assigned whenever Alpha is below 1.
            Debug.Log(
                "Failed to create Alpha Change strategy for material " +
                transparentMaterial.name +
                " with shader " +
                transparentMaterial.shader.name
            );

            return null;
        }

        private interface IAlphaStrategy
        {
            void SetAlpha(Material material, float alpha);
        }

        private Dictionary<Material, (Material, Material)> CloneMaterialHistory =>
            cloneMaterialHistory ?? (cloneMaterialHistory = new Dictionary<Material, (Material, Material)>());

        /// <summary>
        /// Looks up the clone pair made earlier for an original custom material. On a miss, both
        /// outputs are null.
        /// </summary>
        private bool TryGetClonedMaterialPair(
            Material customMaterial,
            out Material clone,
            out Material transparentClone
        )
        {
            clone = null;
            transparentClone = null;
            if (!CloneMaterialHistory.TryGetValue(customMaterial, out var clonedPair)) return false;
            (clone, transparentClone) = clonedPair;
            return true;
        }

        /// <summary>
        /// Replaces the custom standalone material and its transparent version with clones, reusing
        /// a cached pair for the same original, then refills every slot of both arrays. After this,
        /// CustomStandaloneMaterial returns the clone rather than the material that was assigned.
        /// </summary>
        private void CloneCustomStandaloneMaterial()
        {
            if (!TryGetClonedMaterialPair(CustomStandaloneMaterial, out var custom, out var transparent))
            {
                (custom, transparent) = CloneMaterialPair(
                    CustomStandaloneMaterial,
                    customStandaloneTransparentMaterial
                );
                CloneMaterialHistory[CustomStandaloneMaterial] = (custom, transparent);
            }

            customStandaloneMaterial = custom;
            customStandaloneTransparentMaterial = transparent;

            for (var i = 0; i < defaultMaterials.Length; i++)
            {
                customStandaloneMaterials[i] = CustomStandaloneMaterial;
                customStandaloneTransparentMaterials[i] = customStandaloneTransparentMaterial;
            }
        }

        /// <summary>
        /// Same as CloneCustomStandaloneMaterial, applied to the device fields.
        /// </summary>
        private void CloneCustomDeviceMaterial()
        {
            if (!TryGetClonedMaterialPair(CustomDeviceMaterial, out var custom, out var transparent))
            {
                (custom, transparent) = CloneMaterialPair(CustomDeviceMaterial, customDeviceTransparentMaterial);
                CloneMaterialHistory[CustomDeviceMaterial] = (custom, transparent);
            }

            customDeviceMaterial = custom;
            customDeviceTransparentMaterial = transparent;

            for (var i = 0; i < defaultMaterials.Length; i++)
            {
                customDeviceMaterials[i] = CustomDeviceMaterial;
                customDeviceTransparentMaterials[i] = customDeviceTransparentMaterial;
            }
        }

        /// <summary>
        /// Only the default is copied. A transparent version that differs from it is already an
        /// Instantiate copy belonging to this renderer and is returned as is. When both are the
        /// same object, such as a material whose shader is already transparent, the single clone
        /// fills both roles so they stay one object.
        /// </summary>
        private (Material, Material) CloneMaterialPair(Material originalDefault, Material originalTransparent)
        {
            var clonedDefault = new Material(originalDefault);
            if (originalTransparent != originalDefault)
            {
                return (clonedDefault, originalTransparent);
            }

            return (clonedDefault, clonedDefault);
        }

        private void UpdateRenderersEnabled()
        {
            // Alpha at 0 or below, or Ghosted, disables every renderer on the object and the
            // highlight. For example, Alpha 0.01 still renders.
            var shouldRender = Alpha > 0 && visibility != Visibility.Ghosted;
            SetRenderersEnabled(shouldRender);
            highlightRenderer.SetEnabled(shouldRender);
        }

        /// <summary>
        /// Acts only on transitions; staying ghosted or staying unghosted does nothing. On leaving,
        /// the Visibility setter's following call to UpdateMaterialAssignment restores the normal
        /// set.
        /// </summary>
        private void UpdateGhosting(bool wasGhosted)
        {
            var isGhosted = Visibility == Visibility.Ghosted;
            if (wasGhosted && !isGhosted)
            {
                ghostEffectRenderer.Disable();
            }
            else if (!wasGhosted && isGhosted)
            {
                ghostEffectRenderer.Enable();
                renderer.sharedMaterials = ghostEffectRenderer.GhostMaterials;
            }
        }

        private void UpdateMaterialAssignment()
        {
            // While ghosted, the ghost materials stay assigned, so alpha, modality and
            // custom-material changes show only after leaving Ghosted.
            if (Visibility == Visibility.Ghosted) return;

            // An Alpha of 1 or more uses the opaque materials and anything below uses the
            // transparent ones; for example, 0.999 selects the transparent set.
            var nonCustomMaterials = Alpha >= 1 ? defaultMaterials : transparentMaterials;
            var standaloneMaterials = Alpha >= 1
                ? customStandaloneMaterials
                : customStandaloneTransparentMaterials;
            var deviceMaterials = Alpha >= 1
                ? customDeviceMaterials
                : customDeviceTransparentMaterials;

            // Only Custom visibility uses custom materials. A Modality other than Standalone or
            // Device leaves the current assignment untouched.
            if (Visibility == Visibility.Custom)
            {
                switch (Modality)
                {
                    case Modality.Standalone:
                        if (CustomStandaloneMaterial != null)
                        {
                            renderer.sharedMaterials = standaloneMaterials;
                        }
                        else
                        {
                            // Fallback to the non-custom material
                            renderer.sharedMaterials = nonCustomMaterials;
                        }

                        break;
                    case Modality.Device:
                        if (CustomDeviceMaterial != null)
                        {
                            renderer.sharedMaterials = deviceMaterials;
                        }
                        else
                        {
                            // Fallback to the non-custom material
                            renderer.sharedMaterials = nonCustomMaterials;
                        }

                        break;
                }
            }
            else
            {
                // Use the original, non-custom material
                renderer.sharedMaterials = nonCustomMaterials;
            }
        }

        private void SetRenderersEnabled(bool enabled)
        {
            foreach (var r in allRenderers)
            {
                r.enabled = enabled;
            }
        }

        /// <summary>
        /// Where a slot's transparent version is the default material itself, this also changes the
        /// material used at Alpha 1. The Alpha setter writes 1 back when Alpha returns to 1.
        /// </summary>
        private void UpdateTransparentMaterialAlpha(float alpha)
        {
            for (var i = 0; i < transparentMaterials.Length; i++)
            {
                var material = transparentMaterials[i];
                var strategy = transparentMaterialAlphaStrategies[i];
                strategy?.SetAlpha(material, alpha);
            }

            customStandaloneAlphaStrategy?.SetAlpha(customStandaloneTransparentMaterial, alpha);
            customDeviceAlphaStrategy?.SetAlpha(customDeviceTransparentMaterial, alpha);
        }
    }
}
