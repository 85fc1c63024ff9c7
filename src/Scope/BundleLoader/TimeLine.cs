/*
 * Parses one timeline from a JSON property whose name is the timeline's GUID and whose value holds
 * a step ID, a loop time and an array of fragments. The constructor reads these keys in turn and
 * hands each fragment token to TryCreateFragment. TryCreateFragment maps the token's effectorType
 * string to a concrete fragment class and lets Newtonsoft fill it. Fragments that fail to parse
 * are logged and dropped, and partially authored event invocations are dropped silently. Obsolete
 * rotation data is rethrown and aborts the whole timeline.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
   public class TimeLine : ITimeLine
    {
        public const string STEP_ID_KEY = "stepId";
        public const string FRAGMENTS_KEY = "fragments";
        public const string LOOP_TIME_KEY = "loopTime";

        public Guid Id { get; }
        /// <summary>
        /// Null when the stepId value does not parse as a GUID; TimeLineDataDeserializer drops
        /// timelines whose StepId has no value.
        /// </summary>
        private readonly Guid?  _stepId;
        public Guid? StepId
        {
            get => _stepId;
        }
        public float LoopTime { get; }

        public IEnumerable<ITimeLineFragment> Fragments => _fragments;
        private readonly List<ITimeLineFragment> _fragments = new List<ITimeLineFragment>();

        public TimeLine(JProperty prop)
        {
            // The property name must be a GUID string, otherwise new Guid throws and the timeline
            // is not created at all.
            Id = new Guid(prop.Name);

            var value = prop.Value;
            // A JSON null or malformed stepId makes TryParse return false, so the timeline is kept
            // with a null StepId and an error log instead of failing.
            if (Guid.TryParse(value[STEP_ID_KEY].Value<string>(), out Guid newId))
            {
                _stepId = newId;
            }
            else
            {
                _stepId = null;
                Debug.LogError($"No valid Step ID for specified TimeLine {Id}");
            }
            
            LoopTime = value[LOOP_TIME_KEY].Value<float>();


            // Each fragment is parsed on its own, so one bad entry (for example an unknown
            // effectorType, which throws ArgumentException) is logged and skipped while later
            // fragments still load.
            foreach (var fragmentToken in value[FRAGMENTS_KEY].Value<JArray>())
            {
                try
                {
                    var effectorType = fragmentToken["effectorType"].Value<string>();
                    var fragment = TryCreateFragment(effectorType, fragmentToken);


                    // Null comes only from an eventInvocation token judged partially authored; it
                    // is skipped without any log.
                    if (fragment != null)
                    {
                        _fragments.Add(fragment);
                    }
                }
                catch (ObsoleteTimelineDataException)
                {
                    // Obsolete rotation data is caught ahead of the general handler and rethrown,
                    // so it escapes the constructor instead of being logged like other fragment
                    // failures.
                    throw;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Returns either null or a fragment populated by ToObject from the same token; an unknown
        /// effectorType throws ArgumentException, which the constructor logs.
        /// </summary>
        private ITimeLineFragment TryCreateFragment(string effectorType, JToken token)
        {
            switch (effectorType)
            {
                case "transformTranslate":
                    return token.ToObject<TransformTranslateFragment>();
                case "transformRotate":
                    if (IsRotationTokenObsolete(token))
                    {
                        throw new ObsoleteTimelineDataException();
                    }
                    return token.ToObject<TransformRotateFragment>();
                case "transformRotateSelf":
                    return token.ToObject<TransformRotateSelfFragment>();
                case "transformRotatePivot":
                    return token.ToObject<TransformRotatePivotFragment>();
                case "objectColor":
                    return token.ToObject<ObjectColorFragment>();
                case "objectFade":
                    return token.ToObject<ObjectFadeFragment>();
                case "highlightSphere":
                    return token.ToObject<HighlightSphereFragment>();
                case "objectAnimation":
                    return token.ToObject<ObjectAnimationFragment>();
                case "videoPlayback":
                    return token.ToObject<VideoPlaybackFragment>();
                case "audioPlayback":
                    return token.ToObject<AudioPlaybackFragment>();
                case "transformScale":
                    return token.ToObject<TransformScaleFragment>();
                case "eventInvocation":
                    if (IsEventInvocationTokenPartiallyAuthored(token))
                    {
                        return null;
                    }
                    var fragment = token.ToObject<EventInvocationFragment>();
                    fragment.DeserializeParamData();
                    return fragment;
                default:
                    throw new ArgumentException("Could not find TimeLineFragment of type " + effectorType + " to instatiate.");
            }
        }

        /// <summary>
        /// Derives from InvalidOperationException; the constructor rethrows it so callers can tell
        /// obsolete data apart from ordinary per-fragment errors.
        /// </summary>
        public class ObsoleteTimelineDataException : InvalidOperationException
        {
        }

        private bool IsRotationTokenObsolete(JToken token)
        {
            // Any rotationAmount key marks the token obsolete, even one set to JSON null, because
            // JObject returns a JValue of type Null rather than C# null for a present key.
            return token["rotationAmount"] != null;
        }

        private bool IsEventInvocationTokenPartiallyAuthored(JToken token)
        {
            // A target that is absent, JSON null or an object means no event target has been
            // chosen yet.
            if (token["target"] == null || token["target"].Type == JTokenType.Null || token["target"].Type == JTokenType.Object)
            {
                return true;
            }

            var isCalloutToggle = token["target"].ToString() == "calloutToggle";
            var isAlignment = token["target"].ToString() == "alignment";
            
            var hasNoParams = token["params"] == null || token["params"].Type == JTokenType.Null ||
                              token["params"].Type == JTokenType.Object;

            // calloutToggle and alignment targets count as complete without params. Any other
            // target needs params that are neither missing, null nor an object, so target "x" with
            // params {} is partial while an array or plain value is accepted.
            return !(isCalloutToggle || isAlignment) && hasNoParams;
        }
}
}
