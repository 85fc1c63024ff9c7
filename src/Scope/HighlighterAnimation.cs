/*
 * Timeline animation that shows a highlight sphere through an injected
 * IHighlightSphereEffectService. Activate registers a Highlight built from the current color,
 * scale and offset; each playback step toggles it by whether the time lies in the animation's
 * window and, when it does, asks the service to render it with the current factor; Deactivate
 * unregisters it. The service comes from the constructor or from Inject, and both reject null.
 */
using System;
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    public class HighlighterAnimation : ScopeAnimation, ICreate1HighlightSphereEffectServiceDependencyInjector
    {
        private IHighlightSphereEffectService highlightSphereEffectService;

        [WorkLinkPublish]
        [SerializeField]
        public Color color = new Color(19.0f / 255 , 89.0f / 255 , 255.0f / 255, 1);

        [WorkLinkPublish]
        [SerializeField]
        public float scale = 0.5f;

        public void Inject(IHighlightSphereEffectService dependency)
        {
            highlightSphereEffectService = dependency ?? throw new ArgumentNullException(nameof(dependency));
        }

        public Vector3 Offset { get; set; } = Vector3.zero;
        
        /// <summary>
        /// Parameterless constructor used by ScopeAnimation.Create through
        /// Activator.CreateInstance; the service then has to come from Inject.
        /// </summary>
        public HighlighterAnimation()
        {
        }
        public HighlighterAnimation(IHighlightSphereEffectService highlightSphereEffectService)
        {
            this.highlightSphereEffectService = highlightSphereEffectService ?? throw new ArgumentNullException(nameof(highlightSphereEffectService));
        }

        public override void Activate()
        {
            base.Activate();
            // Runs after base.Activate so the channel's transform is cached before registering.
            Register();
        }

        public override void Deactivate()
        {
            // Both registration calls are skipped when no service has been supplied.
            highlightSphereEffectService?.UnregisterHighlight(this);
        }

        private void Register()
        {
            // Values are copied at registration, so later changes to Color, Scale or Offset reach
            // the service only when Activate runs again.
            highlightSphereEffectService?.RegisterHighlight(this,
                new Highlight
                {
                    Color = this.Color,
                    GetGameObject = () => this.gameObject,
                    Scale = this.Scale,
                    Offset = this.Offset,
                    AutomaticallyAnimate = false
                });
        }

        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public float Scale
        {
            get { return this.scale; }
            set { this.scale = value; }
        }

        protected override void Init()
        {
            PlaybackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            // Looping after the end makes the factor repeat, so sampling at 1.25 yields 0.25.
            PlaybackCurve.postWrapMode = WrapMode.Loop;
            Name = "Highlight Sphere";
        }

        protected override void PerformAnimation(float factor, float time)
        {
            //determine if this animation is active at the current time
            bool isActive = time >= (StartTime - PreLoop) && time <= (StartTime + Duration + PostLoop);
            // Called every step, so the service sees both the switch on and the switch off at the
            // window's edges.
            highlightSphereEffectService.ToggleHighlight(this, isActive);
            if (isActive)
            {
                highlightSphereEffectService.RenderHighlightEffect(this, factor);
            }
        }
    }
}
