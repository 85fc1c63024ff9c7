/*
 * An abstract selectable that switches some target on or off when selected and swaps the object's
 * mesh material while the target is on. On selection it works out the next state from the
 * configured mode and calls SetToggle only if that state differs from the current one. SetToggle
 * runs the subclass's Toggle and calls SDK.SetActive(true) while keeping the current step's start
 * time. Every frame, Update rebuilds IsToggled from CanToggle and GetToggleState and then applies
 * the matching material, so the subclass's state query decides what is shown. Subclasses supply
 * the target check, the state query and the actual toggling.
 */
using System;
using UnityEngine;

namespace Scope
{
    [RequireComponent(typeof(Collider))]
    public abstract class BaseVisabilityToggle : Selectable
    {
        /// <summary>
        /// Update overwrites this every frame, so a value written by SetToggle only lasts until the
        /// next query of the subclass state.
        /// </summary>
        protected bool IsToggled;
        public Material ActiveMaterial;
        /// <summary>
        /// Holds the renderer's shared material as it was just before ActiveMaterial replaced it,
        /// so it can be put back when the toggle is turned off.
        /// </summary>
        protected Material OriginalMaterial;

        [SerializeField]
        private VisibilityToggleMode visibilityToggleMode;

        private IScopeSDK sdk;
        private MeshRenderer _meshRenderer;

        public abstract bool CanToggle();
        protected abstract bool HasTarget();
        protected abstract bool GetToggleState();
        protected abstract void Toggle(bool toggle);

        public VisibilityToggleMode VisibilityToggleMode
        {
            get
            {
                return visibilityToggleMode;
            }
            set
            {
                visibilityToggleMode = value;
            }
        }

        public IScopeSDK SDK
        {
            get
            {
                // Falls back to the global ScopeSDK.sdk when no instance has been assigned;
                // assigning one lets a single toggle use a different SDK.
                return sdk ?? ScopeSDK.sdk;
            }
            set
            {
                sdk = value;
            }
        }

        private MeshRenderer MeshRenderer
        {
            get
            {
                // The lookup is cached after the first hit; if the object has no MeshRenderer,
                // GetComponent runs again on every access.
                if (_meshRenderer == null)
                {
                    _meshRenderer = GetComponent<MeshRenderer>();
                }

                return _meshRenderer;
            }
        }

        protected virtual void Start()
        {
            // With no target the component disables itself, so Update and the material swapping
            // stop running.
            if (!HasTarget())
            {
                enabled = false;
            }
        }

        public override void OnSelectedNoCallback()
        {
            var source = VisibilityToggleMode;
            var nextToggleState = ApplyStateToMode(source, IsToggled);

            // AlwaysOn on a toggle that is already on, or AlwaysOff on one that is already off,
            // changes nothing, so neither Toggle nor SDK activation runs.
            if (nextToggleState == IsToggled)
            {
                return;
            }

            SetToggle(nextToggleState);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            OnSelectedNoCallback();
        }

        public virtual void SetToggle(bool toggle)
        {
            Toggle(toggle);
            // StartTime is read before SDK.SetActive(true) and written back afterwards, so the
            // step keeps the start time it had before the toggle, whatever SetActive does to it.
            var startTime = SDK.scopeFlow.CurrentStep.StartTime;
            SDK.SetActive(true);
            SDK.scopeFlow.CurrentStep.StartTime = startTime;
            IsToggled = toggle;
        }

        private void Update()
        {
            // When CanToggle is false the state is forced off, which also puts the original
            // material back.
            IsToggled = CanToggle() && GetToggleState();

            SetToggleMaterial();
        }

        private void SetToggleMaterial()
        {
            if (MeshRenderer != null)
            {
                if (IsToggled)
                {
                    EnableActiveMaterial(MeshRenderer);
                }
                else
                {
                    DisableActiveMaterial(MeshRenderer);
                }
            }
        }

        private void EnableActiveMaterial(MeshRenderer mr)
        {
            // The shared-material check stops ActiveMaterial from being captured as the "original"
            // on every later frame while the toggle stays on.
            if (ActiveMaterial != null && mr.sharedMaterial != ActiveMaterial)
            {
                OriginalMaterial = mr.sharedMaterial;
                mr.material = ActiveMaterial;
            }
        }

        private void DisableActiveMaterial(MeshRenderer mr)
        {
            // Restores only while the renderer still shows ActiveMaterial, so a material changed
            // elsewhere in the meantime is left alone.
            if (OriginalMaterial != null && mr.sharedMaterial == ActiveMaterial)
            {
                mr.material = OriginalMaterial;
            }
        }

        /// <summary>
        /// Example: Toggle with currentState true gives false, AlwaysOn gives true whatever the
        /// state is, and any other enum value throws.
        /// </summary>
        protected static bool ApplyStateToMode(VisibilityToggleMode mode, bool currentState)
        {
            switch (mode)
            {
                case VisibilityToggleMode.AlwaysOn:
                    {
                        return true;
                    }
                case VisibilityToggleMode.AlwaysOff:
                    {
                        return false;
                    }
                case VisibilityToggleMode.Toggle:
                    {
                        return !currentState;
                    }
                default:
                    throw new Exception("Unhandled VisibilityToggleMode");
            }
        }
    }
}
