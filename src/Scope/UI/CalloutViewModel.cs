/*
 * Holds a callout's serialized content and appearance. Most setters store a value and raise
 * PropertyChanged only when it differs from the current one. Title and Description can instead be
 * fed by template strings subscribed to an IUIVariables source, and CleanUp releases those
 * subscriptions. IsVisible resolves visibility from a global SDK setting, three nullable overrides
 * and the serialized Visible flag in a fixed priority. ScaleType, WorldScaleInMeters, the fonts,
 * the templates, ShowBullets and LayoutVersion are auto-properties that raise no notification.
 */
using Scope.Core;
using System;
using UnityEngine;

namespace Scope.UI
{
    [Serializable]
    public class CalloutViewModel : BaseViewModel
    {
        // Increment this anytime you make a change to how text blocks are sized to allow for legacy support
        public const int CURRENT_LAYOUT_VERSION = 2;

        [SerializeField]
        private string id;
        [SerializeField]
        private Transform target;

        /// <summary>
        /// Picks the layout branch: ExactWorldScale sizes the canvas from WorldScaleInMeters,
        /// RelativeEstimate from measured text. Any other value throws NotImplementedException when
        /// the view lays out.
        /// </summary>
        public CalloutPanelScaleType ScaleType { get; set; }

        /// <summary>
        /// Panel size in meters. Under ExactWorldScale each meter becomes 400 canvas pixels, so 0.5
        /// x 0.25 gives a 200 x 100 panel; text relayout rewrites only x.
        /// </summary>
        public Vector2 WorldScaleInMeters { get; set; }
        public Font TitleFont { get; set; }
        public Font DescriptionFont { get; set; }

        public Guid ID
        {
            get
            {
                // A null or empty id reads as Guid.Empty; any other text goes through the Guid
                // constructor, which throws FormatException if it isn't a valid GUID.
                return id.IsNullOrEmpty() ? Guid.Empty : new Guid(id);
            }

            set
            {
                // The Guid is formatted before comparison, so re-assigning the same Guid raises
                // nothing and the stored text is always in its default hyphenated form.
                var temp = value.ToString();
                if (id == temp) { return; }

                id = temp;
                NotifyPropertyChanged(nameof(ID));
            }
        }

        public Transform Target
        {
            get
            {
                return target;
            }

            set
            {
                if (target == value) { return; }

                target = value;
                NotifyPropertyChanged(nameof(Target));
            }
        }

        /// <summary>
        /// Kept so CleanUp can unsubscribe from the same source. It stays null until
        /// SubscribeToVariables runs, so CleanUp is then a no-op through the ?. calls.
        /// </summary>
        private IUIVariables uiVariables;
        public void SubscribeToVariables(IUIVariables uiVariables)
        {
            this.uiVariables = uiVariables;

            if (TitleTemplate != null)
            {
                // The template serves as both key and text. Each resolved value replaces Title and
                // sets HasTextSubstitution, which this class never clears, so that flag notifies
                // only once.
                uiVariables.Subscribe(TitleTemplate, TitleTemplate, (resolved) =>
                {
                    Title = resolved;
                    HasTextSubstitution = true;
                });
            }

            if (DescriptionTemplate != null)
            {
                uiVariables.Subscribe(DescriptionTemplate, DescriptionTemplate, (resolved) =>
                {
                    Description = resolved;
                    HasTextSubstitution = true;
                });
            }
        }

        public void CleanUp()
        {
            if (TitleTemplate != null)
            {
                // Unsubscribes by the same template key used in Subscribe. A template changed
                // between the two calls would leave the original key subscribed.
                uiVariables?.Unsubscribe(TitleTemplate);
            }

            if (DescriptionTemplate != null)
            {
                uiVariables?.Unsubscribe(DescriptionTemplate);
            }
        }

        /// <summary>
        /// Read only when SubscribeToVariables runs; a template set afterwards has no effect until
        /// that method is called again.
        /// </summary>
        public string TitleTemplate { get; set; }
        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                if (title == value) { return; }

                title = value;
                NotifyPropertyChanged(nameof(Title));
            }
        }

        public string DescriptionTemplate { get; set; }
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                if (description == value) { return; }

                description = value;
                NotifyPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Only these backing fields carry [SerializeField]; the template auto-properties have
        /// none, so only the resolved text is serialized.
        /// </summary>
        [SerializeField]
        private string title;
        [SerializeField]
        private string description;
        private bool hasTextSubstitution = false;
        /// <summary>
        /// Set by the subscription callbacks once a substituted value arrives; the view checks it
        /// after its normal layout to widen the panel to fit the new text.
        /// </summary>
        public bool HasTextSubstitution
        {
            get
            {
                return hasTextSubstitution;
            }
            set
            {
                if (hasTextSubstitution == value) { return; }

                hasTextSubstitution = value;
                NotifyPropertyChanged(nameof(HasTextSubstitution));
            }
        }

        [SerializeField]
        private bool visible;
        /// <summary>
        /// The fallback used only when the global setting and every override leave visibility
        /// undecided.
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }

            set
            {
                if (visible == value) { return; }

                visible = value;
                NotifyPropertyChanged(nameof(Visible));
            }
        }

        private bool? stepVisibilityOverride;
        /// <summary>
        /// Null means no override. CalloutStepManager sets it from the current step's bindings and
        /// resets it to null when the step changes.
        /// </summary>
        public bool? StepVisibilityOverride
        {
            get
            {
                return stepVisibilityOverride;
            }

            set
            {
                if (stepVisibilityOverride == value) { return; }
                stepVisibilityOverride = value;
                NotifyPropertyChanged(nameof(StepVisibilityOverride));
            }
        }

        private bool? triggerVisibilityOverride;
        public bool? TriggerVisibilityOverride
        {
            get
            {
                return triggerVisibilityOverride;
            }

            set
            {
                if (triggerVisibilityOverride == value) { return; }
                triggerVisibilityOverride = value;
                NotifyPropertyChanged(nameof(TriggerVisibilityOverride));
            }
        }

        private bool? animationVisibilityOverride;
        public bool? AnimationVisibilityOverride
        {
            get
            {
                return animationVisibilityOverride;
            }

            set
            {
                if (animationVisibilityOverride == value) { return; }
                animationVisibilityOverride = value;
                NotifyPropertyChanged(nameof(AnimationVisibilityOverride));
            }
        }

        /// <summary>
        /// Precedence: a global Visible setting forces true; otherwise the first non-null override
        /// among trigger, animation and step decides, else Visible. For example, trigger false,
        /// step true and Visible true gives false. Any other global value falls through to the
        /// overrides.
        /// </summary>
        public bool IsVisible()
        {
            var sdk = ScopeSDK.sdk;
            if (sdk != null && sdk.GlobalCalloutVisibilityOverride == CalloutVisibility.Visible)
            {
                return true;
            }

            if (TriggerVisibilityOverride != null)
            {
                return TriggerVisibilityOverride.Value;
            }

            if (AnimationVisibilityOverride != null)
            {
                return AnimationVisibilityOverride.Value;
            }

            if (StepVisibilityOverride != null)
            {
                return StepVisibilityOverride.Value;
            }

            return Visible;
        }

        [SerializeField]
        private bool billboard;
        /// <summary>
        /// When true, the view turns the callout to face the AR camera in every LateUpdate; when
        /// false, it resets the rotation to identity each frame.
        /// </summary>
        public bool Billboard
        {
            get
            {
                return billboard;
            }

            set
            {
                if (billboard == value) { return; }

                billboard = value;
                NotifyPropertyChanged(nameof(Billboard));
            }
        }

        [SerializeField]
        private float scale;
        /// <summary>
        /// Under RelativeEstimate the local scale becomes Scale × 0.02. After text substitution the
        /// width in meters is Scale times canvas growth: a title 300 wide grows the 256 canvas to
        /// 320, so 1 × 1.25 = 1.25.
        /// </summary>
        public float Scale
        {
            get
            {
                return scale;
            }

            set
            {
                if (scale == value) { return; }

                scale = value;
                NotifyPropertyChanged(nameof(Scale));
            }
        }

        [SerializeField]
        private Vector3 offset;
        /// <summary>
        /// Used as the local position when the callout is parented to Target; otherwise it is added
        /// to the target's position converted into the parent's local space.
        /// </summary>
        public Vector3 Offset
        {
            get
            {
                return offset;
            }

            set
            {
                if (offset == value) { return; }

                offset = value;
                NotifyPropertyChanged(nameof(Offset));
            }
        }

        [SerializeField]
        private CalloutPanelDirection calloutPanelDirection = CalloutPanelDirection.Right;
        /// <summary>
        /// Right by default. Left, Right and Center shift the panel root by −1, +1 or 0
        /// half-widths. Center also starts the line at the panel's centre with no corner offset.
        /// </summary>
        public CalloutPanelDirection CalloutPanelDirection
        {
            get
            {
                return calloutPanelDirection;
            }

            set
            {
                if (calloutPanelDirection == value) { return; }

                calloutPanelDirection = value;
                NotifyPropertyChanged(nameof(CalloutPanelDirection));
            }
        }

        [SerializeField]
        private Vector3 lineEndpointOffset;
        /// <summary>
        /// Added to the target's world position to place the far end of the line and the end
        /// bullet.
        /// </summary>
        public Vector3 LineEndpointOffset
        {
            get
            {
                return lineEndpointOffset;
            }

            set
            {
                if (lineEndpointOffset == value) { return; }

                lineEndpointOffset = value;
                NotifyPropertyChanged(nameof(LineEndpointOffset));
            }
        }

        [SerializeField]
        private Color titleTextColor;
        public Color TitleTextColor
        {
            get
            {
                return titleTextColor;
            }

            set
            {
                if (titleTextColor == value) { return; }

                titleTextColor = value;
                NotifyPropertyChanged(nameof(TitleTextColor));
            }
        }

        [SerializeField]
        private Color titleBackgroundColor;
        public Color TitleBackgroundColor
        {
            get
            {
                return titleBackgroundColor;
            }

            set
            {
                if (titleBackgroundColor == value) { return; }

                titleBackgroundColor = value;
                NotifyPropertyChanged(nameof(TitleBackgroundColor));
            }
        }

        [SerializeField]
        private Color descriptionTextColor;
        public Color DescriptionTextColor
        {
            get
            {
                return descriptionTextColor;
            }

            set
            {
                if (descriptionTextColor == value) { return; }

                descriptionTextColor = value;
                NotifyPropertyChanged(nameof(DescriptionTextColor));
            }
        }

        [SerializeField]
        private Color descriptionBackgroundColor;
        public Color DescriptionBackgroundColor
        {
            get
            {
                return descriptionBackgroundColor;
            }

            set
            {
                if (descriptionBackgroundColor == value) { return; }

                descriptionBackgroundColor = value;
                NotifyPropertyChanged(nameof(DescriptionBackgroundColor));
            }
        }

        [SerializeField]
        private Color lineColor;
        /// <summary>
        /// Applied to both ends of the line and, through a shared MaterialPropertyBlock, to both
        /// bullets.
        /// </summary>
        public Color LineColor
        {
            get
            {
                return lineColor;
            }

            set
            {
                if (lineColor == value) { return; }

                lineColor = value;
                NotifyPropertyChanged(nameof(LineColor));
            }
        }

        /// <summary>
        /// Defaults to true, so bullets show unless this is turned off before the view updates.
        /// </summary>
        public bool ShowBullets { get; set; } = true;

        /// <summary>
        /// Defaults to 1, below CURRENT_LAYOUT_VERSION, so a model that never sets it gets the
        /// legacy padding rules.
        /// </summary>
        public int LayoutVersion { get; set; } = 1;
    }
}
