using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Scope.Core;
using UnityEngine;

namespace Scope.Chaos
{
    /// <summary>
    /// The ScenarioLoadChaosMonkey is a test service that can be used for injecting faults into the scenario loader.
    /// It hooks into the scenario loader events and modifies the load step actions at runtime to throw exceptions.
    /// </summary>
    public class ScenarioLoadChaosMonkey : IScenarioLoadChaosMonkey
    {
        /// <summary>
        /// Default configuration used if no config file is found
        /// </summary>
        private static readonly Config[] DEFAULT_CONFIGS = new Config[]
        {
            new Config
            {
                Mode = Config.ThrowExceptionMode.OnStepLoaded,
                StepDescriptionRegex = @"(?i).*Preparing cameras for load*",
                WaitNScenarioLoads = 0,
                Message = "Test before first step"
            },
            new Config
            {
                Mode = Config.ThrowExceptionMode.BeforeStepAction,
                StepDescriptionRegex = @"(?i).*Initializing current AR platform*",
                WaitNScenarioLoads = 1,
                Message = "Test during coroutine step"
            },
            new Config
            {
                Mode = Config.ThrowExceptionMode.BeforeStepAction,
                StepDescriptionRegex = @"(?i).*Reading metadata*",
                WaitNScenarioLoads = 2,
                Message = "Test before first bundle loader step action"
            },
            new Config
            {
                Mode = Config.ThrowExceptionMode.BeforeStepAction,
                StepDescriptionRegex = @"(?i).*Building Checklists*",
                WaitNScenarioLoads = 3,
                Message = "Test after bundle loader step action"
            },
            new Config
            {
                Mode = Config.ThrowExceptionMode.AfterStepAction,
                StepDescriptionRegex = @"(?i).*Building Ambient Lighting*",
                WaitNScenarioLoads = 4,
                Message = "Test after bundle loader coroutine action"
            },
            new Config
            {
                Mode = Config.ThrowExceptionMode.AfterStepAction,
                StepDescriptionRegex = @"(?i).*Build Attachments*",
                WaitNScenarioLoads = 5,
                Message = "Test after last bundle loader awaitable action"
            },
            new Config
            {
                Mode = Config.ThrowExceptionMode.AfterStepAction,
                StepDescriptionRegex = @"(?i).*Activating glTF Scene*",
                WaitNScenarioLoads = 6,
                Message = "Test after very last step awaitable action"
            },
            new Config
            {
                Mode = Config.ThrowExceptionMode.OnStepLoaded,
                StepDescriptionRegex = @"(?i).*Initializing Scenario*",
                WaitNScenarioLoads = 7,
                ThenEveryNScenarioLoads = 1,
                Message = "Test after very last step loaded"
            },
        };

        /// <summary>
        /// Collection of loader configurations
        /// </summary>
        public class ConfigFile
        {
            /// <summary>
            /// Loader configurations
            /// </summary>
            public Config[] Configs { get; set; }
        }

        /// <summary>
        /// Scenario loading chaos configuration
        /// </summary>
        public class Config
        {
            /// <summary>
            /// Enumeration of various ways to throw exceptions inside a load step
            /// </summary>
            public enum ThrowExceptionMode
            {
                /// <summary>
                /// Ignore exception
                /// </summary>
                None,

                /// <summary>
                /// Throw exception when step is passed to loader
                /// </summary>
                OnStepLoading,

                /// <summary>
                /// Throw exception before step action is executed
                /// </summary>
                BeforeStepAction,

                /// <summary>
                /// Throw exception after step action completes
                /// </summary>
                AfterStepAction,

                /// <summary>
                /// Throw exception after the whole step is loaded
                /// </summary>
                OnStepLoaded
            }

            /// <summary>
            /// Exception throwing mode
            /// </summary>
            public ThrowExceptionMode Mode { get; set; }

            /// <summary>
            /// Optional step description regex
            /// </summary>
            public string StepDescriptionRegex { get; set; }

            /// <summary>
            /// Wait for N scenario loads before throwing 
            /// </summary>
            public int WaitNScenarioLoads { get; set; }

            /// <summary>
            /// After waiting for load, throw exception every Nth scenario load
            /// </summary>
            public int ThenEveryNScenarioLoads { get; set; }

            /// <summary>
            /// Message added to exception
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// Whether the config is enabled
            /// </summary>
            public bool Enabled { get; set; } = true;
        }

        /// <inheritdoc/>
        public bool Enabled => enabled;

        private readonly IScenarioLoader scenarioLoader;
        private Config[] configs;
        private Config activeConfig;
        /// <summary>
        /// Set to -1 on Enable so the first OnBeforeLoad raises it to 0, making the first load
        /// after enabling load number 0.
        /// </summary>
        private int loadCounter = 0;
        private bool enabled;


        /// <summary>
        /// Initialize ScenarioLoadChaosMonkey with dependencies
        /// </summary>
        /// <param name="scenarioLoader">Scenario loader to inject faults into</param>
        /// <exception cref="ArgumentNullException">Thrown if any of the arguments are null</exception>
        public ScenarioLoadChaosMonkey(IScenarioLoader scenarioLoader)
        {
            this.scenarioLoader = scenarioLoader ?? throw new ArgumentNullException(nameof(scenarioLoader));
        }

        private async Task LoadConfig()
        {
            // A missing, unreadable or malformed chaos.config falls back to DEFAULT_CONFIGS, and
            // so does any other failure while reading it.
            var path = Path.Combine(Application.persistentDataPath, "chaos.config");
            try
            {
                using (StreamReader r = new StreamReader(path))
                {
                    var c = JsonConvert.DeserializeObject<ConfigFile>(await r.ReadToEndAsync());
                    // A file that parses but has no Configs array leaves configs null, and
                    // TryGetActiveConfig would then throw on the first step.
                    configs = c.Configs;
                }
            }
            catch
            {
                Debug.LogError($"[LoadingChaosMonkey] - No config file found at path {path}, using default config");
                configs = DEFAULT_CONFIGS;
            }
        }

        /// <inheritdoc/>
        public async Task Enable()
        {
            // Enabling twice would subscribe the handlers twice, so a repeat call is ignored.
            if (enabled) { return; }
            await LoadConfig();
            scenarioLoader.OnBeforeLoad += OnBeforeLoad;
            scenarioLoader.OnStepLoaded += OnStepLoaded;
            scenarioLoader.OnStepLoading += OnStepLoading;
            // The counter and active config are reset on each enable, so WaitNScenarioLoads always
            // counts from the most recent Enable.
            loadCounter = -1;
            activeConfig = null;
            enabled = true;
        }

        private void OnBeforeLoad(object sender, EventArgs e)
        {
            loadCounter++;
        }

        /// <inheritdoc/>
        public void Disable()
        {
            if (!enabled) { return; }
            scenarioLoader.OnBeforeLoad -= OnBeforeLoad;
            scenarioLoader.OnStepLoaded -= OnStepLoaded;
            scenarioLoader.OnStepLoading -= OnStepLoading;
            enabled = false;
        }

        private void OnStepLoading(object sender, BundleLoader.ILoadStep e)
        {
            // The out argument writes straight into the field, so a step with no match clears
            // activeConfig and OnStepLoaded then does nothing for that step.
            if (!TryGetActiveConfig(e, out activeConfig)) { return; }

            switch (activeConfig.Mode)
            {
                case Config.ThrowExceptionMode.OnStepLoading:
                    throw new Exception("CHAOSMONKEY - " +
                        $"Throwing on step loading for step '{e.Message}'\n{activeConfig.Message}");
                case Config.ThrowExceptionMode.BeforeStepAction:
                case Config.ThrowExceptionMode.AfterStepAction:
                    // The throw happens later, inside the replaced worker, when the loader runs
                    // the step action.
                    InjectExceptionIntoStepAction(e);
                    break;
            }
        }

        private void InjectExceptionIntoStepAction(BundleLoader.ILoadStep loadStep)
        {
            switch (loadStep)
            {
                // AwaitableLoadStep is tested first, because a case for a base type placed earlier
                // would catch it.
                case BundleLoader.AwaitableLoadStep awaitable:
                    InjectExceptionIntoAwaitableStepWorker(awaitable);
                    break;
                case BundleLoader.LoadStep step:
                    InjectExceptionIntoCoroutineWorker(step);
                    break;
            }
        }

        /// <summary>
        /// This swaps the private "worker" field by name, so renaming that field in LoadStep makes
        /// GetField return null and this method throw.
        /// </summary>
        private void InjectExceptionIntoCoroutineWorker(BundleLoader.LoadStep step)
        {
            // Use reflection to access the Worker field in the step
            var fi = typeof(BundleLoader.LoadStep)
                .GetField("worker",
                    BindingFlags.NonPublic | BindingFlags.Instance);
            var worker = fi.GetValue(step) as BundleLoader.LoadStep.LoadStepWorker;

            // Set the worker's field to a new delegate/lambda which calls the wrapper method.
            var newWorker = new BundleLoader.LoadStep.LoadStepWorker((progress) => GetWrappedCoroutine(step, worker));
            fi.SetValue(step, newWorker);
        }

        // Returns an enumerator for the worker.
        // Throw exceptions before or after the worker's coroutine depending on mode.
        private IEnumerator GetWrappedCoroutine(BundleLoader.LoadStep step, BundleLoader.LoadStep.LoadStepWorker worker)
        {
            // activeConfig is read when the coroutine runs rather than when it was injected, so a
            // later step's match may change the mode by then.
            if (activeConfig.Mode == Config.ThrowExceptionMode.BeforeStepAction)
            {
                throw new Exception("CHAOSMONKEY - " +
                    $"Throwing before step action for step '{step.Message}'\n{activeConfig.Message}");
            }

            // Yielding the inner enumerator lets the coroutine runner finish the original work
            // before the after-action check.
            yield return worker(step);

            if (activeConfig.Mode == Config.ThrowExceptionMode.AfterStepAction)
            {
                throw new Exception("CHAOSMONKEY - " +
                    $"Throwing after step action for step '{step.Message}'\n{activeConfig.Message}");
            }
        }

        /// <summary>
        /// Same field swap as for coroutine steps, but the original worker is awaited and given
        /// progress.
        /// </summary>
        private void InjectExceptionIntoAwaitableStepWorker(BundleLoader.AwaitableLoadStep awaitable)
        {
            // Use reflection to access the Worker field in the step
            var fi = typeof(BundleLoader.AwaitableLoadStep)
                    .GetField("worker",
                        BindingFlags.NonPublic | BindingFlags.Instance);
            var worker = fi.GetValue(awaitable) as BundleLoader.AwaitableLoadStep.AsyncLoadStepWorker;

            // Set the worker to a function which wraps the original and throws before/after.
            var newWorker = new BundleLoader.AwaitableLoadStep.AsyncLoadStepWorker(async (progress) =>
            {
                if (activeConfig.Mode == Config.ThrowExceptionMode.BeforeStepAction)
                {
                    throw new Exception("CHAOSMONKEY - " +
                        $"Throwing before step action for step '{awaitable.Message}'\n{activeConfig.Message}");
                }

                await worker(progress);

                if (activeConfig.Mode == Config.ThrowExceptionMode.AfterStepAction)
                {
                    throw new Exception("CHAOSMONKEY - " +
                        $"Throwing after step action for step '{awaitable.Message}'\n{activeConfig.Message}");
                }
            });
            fi.SetValue(awaitable, newWorker);
        }

        private void OnStepLoaded(object sender, BundleLoader.ILoadStep e)
        {
            if (activeConfig == null) { return; }
            if (activeConfig.Mode == Config.ThrowExceptionMode.OnStepLoaded)
            {
                throw new Exception("CHAOSMONKEY - " +
                        $"Throwing on step loaded for step '{e.Message}'\n{activeConfig.Message}");
            }
        }

        /// <summary>
        /// Configs are checked in array order and the first enabled match wins, so order matters
        /// when several configs match one step.
        /// </summary>
        private bool TryGetActiveConfig(BundleLoader.ILoadStep step, out Config config)
        {
            foreach (var c in configs)
            {
                if (!c.Enabled) { continue; }
                // An empty or null regex matches every step; matching is done against the step's
                // Message.
                if (!string.IsNullOrEmpty(c.StepDescriptionRegex) &&
                    !Regex.IsMatch(step.Message, c.StepDescriptionRegex))
                {
                    continue;
                }

                bool isNthScenarioLoad(Config s)
                {
                    // Example: Wait 7, Every 1 fires on loads 7, 8, 9 and so on; Wait 2, Every 3
                    // fires on loads 2, 5, 8.
                    if (loadCounter == s.WaitNScenarioLoads) { return true; }
                    // An interval below 1 means the config fires only on exactly the
                    // WaitNScenarioLoads-th load, which also avoids a modulo by zero.
                    if (s.ThenEveryNScenarioLoads < 1) { return false; }
                    return (loadCounter - s.WaitNScenarioLoads) % s.ThenEveryNScenarioLoads == 0;
                }

                // The first check rules out loads before the wait count, where the modulo could be
                // negative or zero.
                if (loadCounter < c.WaitNScenarioLoads || !isNthScenarioLoad(c))
                {
                    continue;
                }

                config = c;
                return true;
            }
            config = null;
            return false;
        }

        /// <inheritdoc/>
        public void CleanUp()
        {
            Disable();
        }
    }
}
