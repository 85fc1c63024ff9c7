/*
 * Turns one parsed timeline into scene animations attached to its flow step. The step and scene
 * are first resolved through IStepLookup, and the step is given one new group. The fragments are
 * then walked in start-time order, and the fragment builder is asked for one animation per node.
 * Each animation is filed both in that node's channel of the group and in a node-to-animation
 * dictionary. Each animated node gets a TransformRecorder and a Create2ScopeAsset if it lacks
 * them. Once every animation exists, the dictionary is used to flag the first absolute-opacity
 * animation of each node.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;
using GLTF.Schema;

namespace Scope.BundleLoader
{
    public class TimeLineBuilder : ITimeLineBuilder
    {
        private readonly IGLTFSceneImportContext importContext;

        private readonly ITimeLineFragmentBuilder fragmentBuilder;
        private readonly IStepLookup stepLookup;

        public TimeLineBuilder(
            IGLTFSceneImportContext importContext,
            ITimeLineFragmentBuilder fragmentBuilder, IStepLookup stepLookup)
        {
            this.importContext = importContext ?? throw new ArgumentNullException(nameof(importContext));
            this.fragmentBuilder = fragmentBuilder ?? throw new ArgumentNullException(nameof(fragmentBuilder));
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
        }
                
        /// <summary>
        /// The node-to-animation dictionary lives only for this call, so the opacity adjustment
        /// sees just the animations of this one timeline.
        /// </summary>
        public async Task Build(IScopeSDK scopeSDK, ITimeLine timeline, int dataVersion)
        {
            var nodeToAnimationLookup = new Dictionary<int, List<ScopeAnimation>>();
            await BuildAnimationsForTimeLine(scopeSDK, timeline, nodeToAnimationLookup, dataVersion);
            // Must follow the build step, since it reads the dictionary filled there.
            AdjustAbsoluteOpacityAnimationStartTimes(nodeToAnimationLookup);
        }

        private async Task BuildAnimationsForTimeLine(IScopeSDK scopeSDK, ITimeLine timeline, Dictionary<int, List<ScopeAnimation>> nodeToAnimationLookup, int dataVersion)
        {
            // All three lookups must succeed; if the step or its scene is missing, nothing is
            // built and only an error is logged.
            if (timeline.StepId.HasValue && stepLookup.TryGetScopeFlowStep(timeline.StepId.Value, out var step) &&
                stepLookup.TryGetSceneIdForStep(step.ID, out var sceneId))
            {
                // The step's duration is overwritten with the timeline's loop time.
                step.Duration = timeline.LoopTime;
                var group = Group.Create();
                group.Standalone = ShowMode.Default;
                group.Device = ShowMode.Default;
                step.AddGroup(group);
                
                var channelLookup = new Dictionary<int, Channel>();
                
                // Sorting by StartTime makes each node's list and channel hold animations in
                // start-time order; OrderBy is stable, so equal start times keep their source
                // order.
                foreach (var fragment in timeline.Fragments.OrderBy((s) => s.StartTime))
                {
                    foreach (var nodeId in fragment.NodeIds)
                    {
                        var grandparent = importContext.GetTransformForIndex(nodeId);
                        // Failures are caught per node and fragment, so one broken animation is
                        // logged while the rest of the timeline continues. If the failure comes
                        // after the animation was built, that animation is added nowhere.
                        try
                        {
                            var animation = await fragmentBuilder.Build(scopeSDK, fragment, nodeId, sceneId, dataVersion, step.ID);
                            BuildScopeAsset(grandparent.gameObject);

                            if (!nodeToAnimationLookup.ContainsKey(nodeId))
                            {
                                nodeToAnimationLookup.Add(nodeId, new List<ScopeAnimation>());
                            }
                                                                            
                            nodeToAnimationLookup[nodeId].Add(animation);
                            
                            // One channel per node per timeline: the first fragment touching node
                            // 4 creates and registers its channel, and later fragments for node 4
                            // reuse it.
                            if (!channelLookup.TryGetValue(nodeId, out var channel))
                            {
                                channel = new Channel()
                                {
                                    gameObject = grandparent.gameObject
                                };
                                
                                channelLookup.Add(nodeId, channel);
                                group.AddChannel(channel);
                            }

                            channel.AddAnimation(animation);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.Message);
                            Debug.LogError(e.StackTrace);
                        }
                    }
                }
            }
            else
            {
                Debug.LogError($"Could not find step associated with TimeLine's Step ID of {timeline.StepId}");
            }
        }

        /// <summary>
        /// Components are added only when absent, so a node animated by several fragments ends up
        /// with one recorder and one asset.
        /// </summary>
        private void BuildScopeAsset(GameObject node)
        {
            var recorder = node.GetComponent<TransformRecorder>();
            if (recorder == null)
            {
                recorder = node.AddComponent<TransformRecorder>();
                // The recorder's base values come from the node's local transform at the moment
                // the recorder is first added.
                recorder.Position = new AnimatedPos() { BaseValue = recorder.transform.localPosition };
                recorder.Rotation = new AnimatedRotation() { BaseValue = recorder.transform.localRotation };
                recorder.Scale = new AnimatedScale() { BaseValue = recorder.transform.localScale };
            }

            var scopeAsset = node.GetComponent<Create2ScopeAsset>();
            if (scopeAsset == null)
            {
                scopeAsset = node.AddComponent<Create2ScopeAsset>();
                scopeAsset.DeviceVisibility = Visibility.Solid;
                scopeAsset.StandaloneVisibility = Visibility.Solid;
                scopeAsset.OverrideParentVisibility = false;
                scopeAsset.AddDefaultAssetToRenderableChildren();
            }

            // Runs every time, so an asset that already existed is also linked to the node's
            // recorder.
            scopeAsset.Tracker = recorder;
        }
        
        /// <summary>
        /// For each node, only the first AbsoluteOpacityAnimation in its list may evaluate before
        /// its start time. Given the sorted build order, that is the earliest-starting one, and
        /// later opacity animations on the same node are left unchanged. For example, with opacity
        /// animations at 1s and 3s on one node, only the 1s one is flagged.
        /// </summary>
        private void AdjustAbsoluteOpacityAnimationStartTimes(IDictionary<int, List<ScopeAnimation>> nodeToAnimationLookup)
        {
            foreach (var anims in nodeToAnimationLookup)
            {
                var anyGoingToZero = false;

                foreach (var anim in anims.Value)
                {
                    if (anim is AbsoluteOpacityAnimation opacityAnim)
                    {
                        if (!anyGoingToZero)
                        {
                            opacityAnim.AllowEvaluationBeforeStartTime = true;
                            anyGoingToZero = true;
                        }
                    }
                }
            }
        }
    }
}
