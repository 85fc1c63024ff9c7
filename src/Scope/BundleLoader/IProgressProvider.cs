/*
 * Progress bar service that holds weighted progress portions, which can be split into subportions,
 * and reports overall progress, title, message and cancellability, with events for state change,
 * cancel, show and hide.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using Scope.Core;

namespace Scope.BundleLoader
{
    public interface IProgressProvider : IService
    {
        event EventHandler<ProgressStateChangeEventArgs> OnStateChanged;
        event EventHandler OnCancel;
        event EventHandler OnShow;
        event EventHandler OnHide;
        float Progress { get; }
        string Title { get; }
        string Message { get; }
        bool Cancellable { get; }
        bool IsEnabled { get; }
        void Initialize(IEnumerable<ILoadProgress> progressPortions);
        /// <summary>
        /// Splits a parent portion into child portions, each carrying its own weight relative to
        /// its siblings.
        /// </summary>
        void SplitIntoSubportions(ILoadProgress parentPortion, IEnumerable<ILoadProgress> subPortions);
        void UpdateTitle(string title);
        void UpdateMessage(string message);
        /// <summary>
        /// Takes an ILoadStep, which carries a Message and fault state that plain progress portions
        /// lack.
        /// </summary>
        void SetActiveStep(ILoadStep step);
        void UpdateCancellable(bool enable);
        void UpdateTotalProgress(float progress);
        void Start();
        void Finish();
        void Cancel();
        void Disable();
        void Enable();
    }
}
