/*
 * Describes the data sent when a user enters a scenario session: where the entry came from, plus
 * optional location and device details. The entry sources are a fixed set of string-wrapping
 * struct values held in a static class. The event stores one source and writes its text under
 * source, and equality between sources compares only the wrapped text.
 */
using Newtonsoft.Json;
using Scope.WebModels;

namespace Scope.Core
{
    /// <summary>
    /// Each source has a const key, usable in switch cases and attributes, and a struct value built
    /// from that same key, so the value's ToString matches its key.
    /// </summary>
    public static class ScenarioSessionEnterSources
    {
        public const string CallConnectSourceKey = "Call Connect";
        public static readonly ScenarioSessionEnterSource CallConnect = new ScenarioSessionEnterSource(CallConnectSourceKey);

        public const string ProjectLoadSourceKey = "Project Load";
        public static readonly ScenarioSessionEnterSource ProjectLoad = new ScenarioSessionEnterSource(ProjectLoadSourceKey);

        public const string RemoteLoadSourceKey = "Remote Load";
        public static readonly ScenarioSessionEnterSource RemoteLoad = new ScenarioSessionEnterSource(RemoteLoadSourceKey);

        public const string ProjectLinkSourceKey = "Project Link";
        public static readonly ScenarioSessionEnterSource ProjectLink = new ScenarioSessionEnterSource(ProjectLinkSourceKey);

        public const string DeepLinkSourceKey = "Deep Link";
        public static readonly ScenarioSessionEnterSource DeepLink = new ScenarioSessionEnterSource(DeepLinkSourceKey);

        public const string ScoreScreenTryAgainButtonKey = "Score Screen Try Again Button";
        public static readonly ScenarioSessionEnterSource ScoreScreenTryAgainButton = new ScenarioSessionEnterSource(ScoreScreenTryAgainButtonKey);
    }

    /// <summary>
    /// Wraps a source label so entry sources are not mixed up with plain strings or with exit
    /// sources; a default-constructed value wraps null, and ToString then returns null.
    /// </summary>
    public struct ScenarioSessionEnterSource
    {
        readonly string source;

        public ScenarioSessionEnterSource(string source)
        {
            this.source = source;
        }

        public override string ToString()
        {
            return source;
        }

        public override bool Equals(object obj)
        {
            // A value of another type fails this check even with the same text, so an exit source
            // wrapping "Project Link" is not equal to ProjectLink here.
            if (obj is ScenarioSessionEnterSource)
            {
                var other = (ScenarioSessionEnterSource)obj;
                return this == other;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return source.GetHashCode();
        }

        public static bool operator ==(ScenarioSessionEnterSource a, ScenarioSessionEnterSource b)
        {
            // String == is ordinal and case-sensitive, so "Deep Link" and "deep link" are unequal;
            // two default values both yield null and compare equal.
            return a.ToString() == b.ToString();
        }

        public static bool operator !=(ScenarioSessionEnterSource a, ScenarioSessionEnterSource b)
        {
            return a.ToString() != b.ToString();
        }
    }

    public class EnterScenarioSessionEventData : ScenarioSessionEventData
    {
        readonly ScenarioSessionEnterSource source;

        [JsonProperty(PropertyName = "source")]
        public string Source { get { return source.ToString(); } }

        /// <summary>
        /// Nullable, so a missing location or device stays null instead of becoming a default
        /// value.
        /// </summary>
        [JsonProperty(PropertyName = "location")]
        public Location? Location { get; set; }

        [JsonProperty(PropertyName = "device")]
        public SystemInformation? SystemInfo { get; set; }

        public EnterScenarioSessionEventData(
            ScenarioSessionEnterSource source,
            Location? location,
            SystemInformation? systemInfo)
        {
            this.source = source;
            Location = location;
            SystemInfo = systemInfo;
        }

        public override string EventName
        {
            get { return "enter_session"; }
        }
    }
}
