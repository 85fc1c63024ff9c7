/*
 * Toggles a target GameObject together with its ScopeAsset's visibility override. Toggle activates
 * or deactivates the GameObject, then sets a user-sourced override chosen from the asset's current
 * Visibility. When Exclusive is set and the toggle turns on, every other VisabilityToggle in the
 * scene is turned off. The state is read back from the asset: it counts as visible only if the
 * asset is active in the hierarchy and its colliders, renderer and graphic are all enabled.
 */
using UnityEngine;

namespace Scope
{
    [RequireComponent(typeof(Collider))]
    public class VisabilityToggle : BaseVisabilityToggle
    {
        private ScopeAsset _scopeAsset;
        public ScopeAsset ScopeAsset
        {
            get
            {
                if (_scopeAsset == null)
                {
                    // The asset is resolved on first access and then cached, so changing
                    // VisabilityTarget afterwards does not change which asset is used.
                    _scopeAsset = ScopeAsset.FindOrCreate(VisabilityTarget, false, true, false);
                }

                return _scopeAsset;
            }
        }
        public bool Exclusive;
        public GameObject VisabilityTarget;

        void DisableAll()
        {
            // Each other toggle gets SetToggle(false), which runs its own Toggle and SDK
            // activation; with false passed, this never leads to a further DisableAll.
            VisabilityToggle[] visToggles = FindObjectsOfType<VisabilityToggle>();
            foreach (VisabilityToggle tog in visToggles)
            {
                if (tog != this)
                {
                    tog.SetToggle(false);
                }
            }
        }

        protected override void Toggle(bool toggle)
        {
            // This guard also covers calls made through SetToggle from DisableAll.
            if (!CanToggle()) { return; }

            // The override below is chosen from the asset's Visibility as it stood before this
            // call.
            VisabilityTarget.SetActive(toggle);

            if (toggle)
            {
                // Visibility by type determines what types of ScopeAsset have normal colliders enabled/disabled
                switch (ScopeAsset.Visibility)
                {
                    case Visibility.Hidden:
                        {
                            ScopeAsset.SetVisibilityOverride(true, Visibility.Solid, VisibilityOverrideSource.User);
                            break;
                        }
                    case Visibility.Ghosted:
                        {
                            ScopeAsset.SetVisibilityOverride(false, Visibility.Ghosted, VisibilityOverrideSource.User);
                            break;
                        }
                    case Visibility.Solid:
                        {
                            ScopeAsset.SetVisibilityOverride(false, Visibility.Solid, VisibilityOverrideSource.User);
                            break;
                        }
                }
            }
            else
            {
                // When hidden, collider should always be active.
                switch (ScopeAsset.Visibility)
                {
                    case Visibility.Hidden:
                        {
                            ScopeAsset.SetVisibilityOverride(false, Visibility.Hidden, VisibilityOverrideSource.User);
                            break;
                        }
                    case Visibility.Ghosted:
                    case Visibility.Solid:
                        {
                            ScopeAsset.SetVisibilityOverride(true, Visibility.Hidden, VisibilityOverrideSource.User);
                            break;
                        }
                }
            }

            // Exclusivity applies only when turning on.
            if (toggle && Exclusive)
            {
                DisableAll();
            }
        }

        protected override bool HasTarget()
        {
            // Uses the same two conditions as CanToggle, so without them Start disables the
            // component and Toggle does nothing.
            return VisabilityTarget != null && ScopeAsset != null;
        }

        public override bool CanToggle()
        {
            if (VisabilityTarget == null) { return false; }
            if (ScopeAsset == null) { return false; }

            return true;
        }

        protected override bool GetToggleState()
        {
            return IsVisible();
        }

        public bool IsVisible()
        {
            ScopeAsset sa = ScopeAsset;

            // Each check returns false as soon as it fails. For example, an asset with two
            // colliders, one of them disabled, counts as not visible even if its renderer is
            // enabled.
            if (sa == null || !sa.gameObject.activeInHierarchy)
            {
                return false;
            }

            if (sa.HasCollider)
            {
                for (int i = 0; i < sa.Colliders.Length; i++)
                {
                    if (!sa.Colliders[i].enabled)
                    {
                        return false;
                    }
                }
            }

            if (sa.HasRenderer && !sa.Renderer.enabled)
            {
                return false;
            }

            if (sa.HasGraphic && !sa.Graphic.enabled)
            {
                return false;
            }

            return true;
        }
    }
}
