/*
 * Maps each load portion's own 0-1 progress onto one overall 0-100 value and publishes state
 * changes. Initialize registers the top-level portions, and SplitIntoSubportions later divides a
 * registered portion's range among its children. Every setter stores its value and then raises
 * OnStateChanged, but only while IsEnabled is true. Show and hide are raised by Start and Finish,
 * and cancel by Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Each portion covers a share of 0-100 in proportion to its weight, starting where the portions
    /// before it end; a portion's own Progress (0-1) fills its share.
    /// </summary>
    public class ProgressProvider : IProgressProvider
    {
        public event EventHandler<ProgressStateChangeEventArgs> OnStateChanged;
        public event EventHandler OnCancel;
        public event EventHandler OnShow;
        public event EventHandler OnHide;

        public float Progress { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public bool Cancellable { get; private set; }
        public bool IsEnabled { get; private set; } = true;

        /// <summary>
        /// Each entry is a portion's start on the 0-100 scale and the width of its range.
        /// </summary>
        private readonly Dictionary<ILoadProgress, (float start, float share)> portions = new Dictionary<ILoadProgress, (float, float)>();

        public void Initialize(IEnumerable<ILoadProgress> progressPortions)
        {
            portions.Clear();
            Split(progressPortions, 0, 100);
        }

        public void SplitIntoSubportions(ILoadProgress parentPortion, IEnumerable<ILoadProgress> subPortions)
        {
            // Throws KeyNotFoundException if the parent was never registered. For example, a
            // parent at (25, 75) split into two children of equal weight gives (25, 37.5) and
            // (62.5, 37.5).
            var (start, share) = portions[parentPortion];
            Split(subPortions, start, share);
        }

        private void Split(IEnumerable<ILoadProgress> parts, float start, float share)
        {
            var list = parts.ToList();
            var total = list.Sum(p => p.Weight);
            foreach (var part in list)
            {
                // Weights 1 and 3 over (0, 100) give shares 25 and 75; the second starts at 25. If
                // every weight is 0, each share is 0 and all parts start at the same point.
                var partShare = total > 0 ? share * part.Weight / total : 0;
                portions[part] = (start, partShare);
                start += partShare;
                // The range is read from the dictionary when the event fires, not captured here.
                // With the second part above at 0.5, the total becomes 25 + 75 × 0.5 = 62.5.
                part.ProgressChanged += (sender, e) => UpdateTotalProgress(portions[part].start + portions[part].share * e.Progress);
            }
        }

        public void UpdateTitle(string title)
        {
            Title = title;
            Raise();
        }

        public void UpdateMessage(string message)
        {
            Message = message;
            Raise();
        }

        public void SetActiveStep(ILoadStep step)
        {
            // This jumps Progress to the start of the step's range; an unregistered step leaves
            // Progress unchanged, and the message is updated either way.
            if (portions.TryGetValue(step, out var portion))
                Progress = portion.start;
            UpdateMessage(step.Message);
        }

        public void UpdateCancellable(bool enable)
        {
            Cancellable = enable;
            Raise();
        }

        public void UpdateTotalProgress(float progress)
        {
            Progress = progress;
            Raise();
        }

        public void Start()
        {
            Progress = 0;
            if (IsEnabled)
                OnShow?.Invoke(this, EventArgs.Empty);
            Raise();
        }

        public void Finish()
        {
            // The state raise with 100 comes before OnHide.
            UpdateTotalProgress(100);
            if (IsEnabled)
                OnHide?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            if (Cancellable)
                OnCancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// While disabled, values are still stored but no event is raised.
        /// </summary>
        public void Disable() => IsEnabled = false;

        public void Enable() => IsEnabled = true;

        private void Raise()
        {
            if (IsEnabled)
                OnStateChanged?.Invoke(this, new ProgressStateChangeEventArgs(Progress, Title, Message, Cancellable));
        }
    }
}
