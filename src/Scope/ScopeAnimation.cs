/*
 * Base for timeline animations attached to a channel. Create builds an instance by reflection,
 * gives it an ease-in-out curve and then lets Init override the name and curve. Activate caches
 * the channel object's transform, and Animate turns an absolute timeline time into a curve factor
 * and hands it to the subclass's PerformAnimation. Beginning, End and Overlaps describe the span
 * from StartTime − PreLoop to StartTime + Duration + PostLoop.
 */
using System;
using Scope.Publishing;

namespace Scope
{
    using UnityEngine;

    [Serializable]
    public abstract class ScopeAnimation
    {
        [WorkLinkPublish]
        [SerializeField]
        private string name;

        [WorkLinkPublish]
        [SerializeField]
        private float duration = 1f;

        [WorkLinkPublish]
        [SerializeField]
        private float startTime = 1f;

        [WorkLinkPublish]
        [SerializeField]
        private float preLoop = 1f;

        [WorkLinkPublish]
        [SerializeField]
        private float postLoop = 1f;

        [WorkLinkPublish]
        [SerializeField]
        private AnimationCurve playbackCurve = new AnimationCurve();

        /// <summary>
        /// Number of repeats packed into Duration; values of 1 or less play the curve once.
        /// </summary>
        public int LoopCount { get; set; } = 1;

        [NonSerialized]
        public Channel channel;

        [NonSerialized]
        public GameObject gameObject;

        [NonSerialized]
        public Transform transform;

        [NonSerialized]
        public RectTransform rectTransform;

        public ScopeAnimation()
        {
        }

        public virtual void Activate()
        {
            // channel must be set before this is called.
            transform = channel.gameObject.transform;
            if (transform is RectTransform)
            {
                // For objects without a RectTransform, rectTransform keeps its previous value.
                rectTransform = transform as RectTransform;
            }
        }

        public virtual void Deactivate()
        {
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public float Duration
        {
            get { return this.duration; }
            set
            {
                // Negative inputs are clamped to 0, here and in the three setters below.
                this.duration = Mathf.Max(0.0f, value);
            }
        }

        public float StartTime
        {
            get { return this.startTime; }
            set
            {
                this.startTime = Mathf.Max(0.0f, value);
            }
        }

        public float PreLoop
        {
            get { return this.preLoop; }
            set
            {
                this.preLoop = Mathf.Max(0.0f, value);
            }
        }

        public float PostLoop
        {
            get { return this.postLoop; }
            set
            {
                this.postLoop = Mathf.Max(0.0f, value);
            }
        }

        public AnimationCurve PlaybackCurve
        {
            get { return this.playbackCurve; }
            set
            {
                this.playbackCurve = value;
            }
        }

        public static T Create<T>() where T : ScopeAnimation
        {
            return (T) Create(typeof(T));
        }

        public static ScopeAnimation Create(Type t)
        {
            // Needs a public parameterless constructor on the subclass.
            ScopeAnimation animation = (ScopeAnimation) Activator.CreateInstance(t);
            animation.PlaybackCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            // Init runs after the default curve is set, so subclasses that assign PlaybackCurve
            // replace it.
            animation.Init();
            return animation;
        }

        /*
        * timeLineTime is the current absolute value of the timeline.
        */
        public virtual void Animate(float timeLineTime)
        {
            // an animation with zero duration will use the value at time (0) before its start time 
            // and the value at time (1) at or after its start time
            if (Duration < Mathf.Epsilon)
            {
                // evaluate at 0 BEFORE, or 1 AFTER start time.
                PerformAnimation(PlaybackCurve.Evaluate(timeLineTime >= StartTime ? 1 : 0), timeLineTime);
                // Returning here keeps the division by Duration below from running with a zero
                // duration.
                return;
            }
                
            // Offset time into animation, clamping to pre- and post- roll value
            float t = Mathf.Clamp(timeLineTime - StartTime, -PreLoop, Duration + PostLoop);

            // are we doing raw loops?
            if (LoopCount > 1 && t > 0f && t < Duration)
            {
                // Only times strictly inside the animation reach here. With Duration 2 and
                // LoopCount 4 each loop lasts 0.5; t = 1.3 gives baseTime 1.0 and factor 0.6.
                float loopDuration = Duration / LoopCount;
                float baseTime = Mathf.FloorToInt(t/loopDuration) * loopDuration;

                float factor = (t - baseTime)/loopDuration;
                PerformAnimation(PlaybackCurve.Evaluate(factor), timeLineTime);
                return;
            }

            // Perform animations at time +t, dividing t by Duration to keep relative to [0,1].
            float t2 = t / Duration;
            // t2 ranges from −PreLoop / Duration to 1 + PostLoop / Duration; with all defaults of
            // 1 it spans −1 to 2, and the curve's wrap modes decide the factor outside 0 to 1.
            PerformAnimation(PlaybackCurve.Evaluate(t2), timeLineTime); 
        }

        /// <summary>
        /// Receives the curve value and the unclamped timeline time, so subclasses can test their
        /// own windows.
        /// </summary>
        protected abstract void PerformAnimation(float factor, float time);

        /// <summary>
        /// Subclasses override this to set their name and playback curve.
        /// </summary>
        protected virtual void Init()
        {
            return;
        }

        public float Beginning
        {
            get
            {
                return StartTime - PreLoop;
            }
        }

        public float End
        {
            get
            {
                return StartTime + Duration + PostLoop;
            }
        }
        public bool Overlaps(ScopeAnimation other)
        {
            return Overlaps(other.Beginning, other.End);
        }

        public bool Overlaps(float start, float end)
        {
            // Spans that only touch do not overlap: [0, 3] against [3, 5] is false, against [2, 5]
            // is true, and identical spans are true through the third test.
            if (    (Beginning < start && End > start)
                ||  (Beginning < end && End > end)
                ||  (start <= Beginning && end > Beginning))
            {
                return true;
            }
            return false;
        }

        public virtual int Priority
        {
            get
            {
                // Default 128; the transform animations return 1, and the constraint and curve
                // animations 0.
                return 128;
            }
        }

        /*
         * Modify the animation to make it appropriate for loaded states.
         */
        public void MakeStateAnimation()
        {
            // A flat curve at 1 over a span with no pre- or post-roll makes every time evaluate to
            // the final state.
            PlaybackCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            StartTime = 0f;
            Duration = 1f;
            PreLoop = 0f;
            PostLoop = 0f;
        }
    }
}
