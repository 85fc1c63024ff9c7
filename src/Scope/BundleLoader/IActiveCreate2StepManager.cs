/*
 * Service contract that loads one step at a time and raises events carrying the GameObject of each
 * loaded step and each active scene change.
 */
using System;
using System.Threading.Tasks;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IActiveCreate2StepManager : IService
    {
        event EventHandler<GameObject> StepLoaded;
        event EventHandler<GameObject> ActiveSceneChanged;

        Task LoadStep(int stepId, ILoadProgress loadProgress);
        void Configure(ActiveCreate2StepManagerConfiguration configuration);
        void Unload();
    }
}
