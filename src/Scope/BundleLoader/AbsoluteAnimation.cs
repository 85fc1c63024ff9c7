namespace Scope.BundleLoader
{
    /// <summary>
    /// A scope animation which overrides a parameter value at an absolute interval.  No interpolation applied between values.
    /// </summary>
    public abstract class AbsoluteAnimation : ScopeAnimation
    {
        /// <summary>
        /// Override animation values before the animation start time
        /// </summary>
        public bool AllowEvaluationBeforeStartTime { get; set; } = false;
        
        /// <summary>
        /// See ScopeAnimation#PerformAnimation(float, float) for parameter details
        /// </summary>
        protected override void PerformAnimation(float factor, float time)
        {
            // When StartTime is passed the value always applies; before it, it applies only if
            // AllowEvaluationBeforeStartTime is set.
            if (time >= StartTime || AllowEvaluationBeforeStartTime)
            {
                ApplyAbsoluteAnimation(factor);
            }
        }

        /// <summary>
        /// Override to perform animation at a given interval
        /// </summary>
        /// <param name="factor">A normalized interpolation factor between this channel's start and end time, at which the animation will be applied rather than interpolated between this channel's StartValue and EndValue</param>
        protected abstract void ApplyAbsoluteAnimation(float factor);
    }
}
