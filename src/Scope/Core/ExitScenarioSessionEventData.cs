/*
 * Describes the data sent when a user leaves a scenario session: why the exit happened and, for a
 * project link, which scenario and company the link targets. Exit reasons are a fixed set of
 * string-wrapping struct values, compared by their text alone. At construction the event copies
 * the link's three values into a serializable struct, which is written as a nested project_link
 * object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Scope.Core
{
    /// <summary>
    /// Pairs a const key with a struct value for each exit reason; each value is built from its
    /// key, so the value's ToString matches that key exactly.
    /// </summary>
    public static class ScenarioSessionExitSources
    {
        public const string IncomingCallEndedKey = "Incoming Call Ended";
        public static readonly ScenarioSessionExitSource IncomingCallEnded = new ScenarioSessionExitSource(IncomingCallEndedKey);

        public const string MenuKey = "Menu";
        public static readonly ScenarioSessionExitSource Menu = new ScenarioSessionExitSource(MenuKey);

        public const string StepTypeKey = "Step Type";
        public static readonly ScenarioSessionExitSource StepType = new ScenarioSessionExitSource(StepTypeKey);

        public const string ProjectLinkKey = "Project Link";
        public static readonly ScenarioSessionExitSource ProjectLink = new ScenarioSessionExitSource(ProjectLinkKey);

        public const string LoadProjectKey = "Load Project";
        public static readonly ScenarioSessionExitSource LoadProject = new ScenarioSessionExitSource(LoadProjectKey);

        public const string LoadFailureKey = "Load Failure";
        public static readonly ScenarioSessionExitSource LoadFailure = new ScenarioSessionExitSource(LoadFailureKey);

        public const string CompanySwitchKey = "Company Switch";
        public static readonly ScenarioSessionExitSource CompanySwitch = new ScenarioSessionExitSource(CompanySwitchKey);

        public const string ReceiveIncomingCallKey = "Recieve Incoming Call";
        public static readonly ScenarioSessionExitSource ReceiveIncomingCall = new ScenarioSessionExitSource(ReceiveIncomingCallKey);

        public const string RemoteKey = "Remote";
        public static readonly ScenarioSessionExitSource Remote = new ScenarioSessionExitSource(RemoteKey);

        public const string LogOutKey = "Log Out";
        public static readonly ScenarioSessionExitSource LogOut = new ScenarioSessionExitSource(LogOutKey);

        public const string QuitKey = "Quit";
        public static readonly ScenarioSessionExitSource Quit = new ScenarioSessionExitSource(QuitKey);

        public const string ExitDoorButtonKey = "Exit Door Button";
        public static readonly ScenarioSessionExitSource ExitDoorButton = new ScenarioSessionExitSource(ExitDoorButtonKey);

        public const string ScenarioListKey = "Scenario List";
        public static readonly ScenarioSessionExitSource ScenarioList = new ScenarioSessionExitSource(ScenarioListKey);

        public const string ScenarioSessionListKey = "Scenario Session List";
        public static readonly ScenarioSessionExitSource ScenarioSessionList = new ScenarioSessionExitSource(ScenarioSessionListKey);

        public const string ScoreScreenContinueButtonKey = "Score Screen Continue Button";
        public static readonly ScenarioSessionExitSource ScoreScreenContinueButton = new ScenarioSessionExitSource(ScoreScreenContinueButtonKey);

        /// <summary>
        /// Same text as the enter source ScoreScreenTryAgainButton, but the two are different
        /// struct types, so Equals between them returns false.
        /// </summary>
        public const string ScoreScreenTryAgainButtonKey = "Score Screen Try Again Button";
        public static readonly ScenarioSessionExitSource ScoreScreenTryAgainButton = new ScenarioSessionExitSource(ScoreScreenTryAgainButtonKey);

        public const string QuizContinueButtonKey = "Quiz Continue Button";
        public static readonly ScenarioSessionExitSource QuizContinueButton = new ScenarioSessionExitSource(QuizContinueButtonKey);
    }

    /// <summary>
    /// Same shape as the enter source struct: it wraps a label, and only the wrapped text decides
    /// equality and hash code.
    /// </summary>
    public struct ScenarioSessionExitSource
    {
        readonly string source;

        public ScenarioSessionExitSource(string source)
        {
            this.source = source;
        }

        public override string ToString()
        {
            return source;
        }

        public override bool Equals(object obj)
        {
            // Null, or a boxed value of any other type, returns false.
            if (obj is ScenarioSessionExitSource)
            {
                var other = (ScenarioSessionExitSource)obj;
                return this == other;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // The hash agrees with equality because both use only the wrapped string, so two
            // values holding "Menu" hash alike and match as dictionary keys.
            return source.GetHashCode();
        }

        public static bool operator ==(ScenarioSessionExitSource a, ScenarioSessionExitSource b)
        {
            return a.ToString() == b.ToString();
        }

        public static bool operator !=(ScenarioSessionExitSource a, ScenarioSessionExitSource b)
        {
            return a.ToString() != b.ToString();
        }
    }

    /// <summary>
    /// Key names shared by the event and anything that reads its JSON; the scenario, company and
    /// offline keys belong inside the nested project_link object, not at the top level.
    /// </summary>
    public class ExitScenarioSessionEventDataSchema
    {
        public const string EventName = "exit_session";
        public const string SourceKey = "source";
        public const string ProjectLinkKey = "project_link";
        public const string ProjectLinkTargetScenarioKey = "scenario_name";
        public const string ProjectLinkTargetCompanyKey = "company_name";
        public const string ProjectLinkTargetOfflineKey = "offline";
    }

    public class ExitScenarioSessionEventData : ScenarioSessionEventData
    {
        /// <summary>
        /// Stored as the struct and reaches the JSON only as its text, through Source.
        /// </summary>
        readonly ScenarioSessionExitSource source;

        public override string EventName
        {
            get { return ExitScenarioSessionEventDataSchema.EventName; }
        }

        [JsonProperty(PropertyName = ExitScenarioSessionEventDataSchema.SourceKey)]
        public string Source { get { return source.ToString(); } }

        [JsonProperty(PropertyName = ExitScenarioSessionEventDataSchema.ProjectLinkKey)]
        public SerializableProjectLinkData? projectLinkData { get; set; }

        /// <summary>
        /// The link is optional: without link data projectLinkData stays null. When link data is
        /// given, its scenario name, company name and offline flag are read once here, so later
        /// changes to the passed object do not show in the event.
        /// </summary>
        public ExitScenarioSessionEventData(ScenarioSessionExitSource source, IProjectLinkData linkData = null)
        {
            this.source = source;
            if (linkData != null)
                this.projectLinkData = new SerializableProjectLinkData(linkData);
        }

        /// <summary>
        /// Opt-in serialization limits the JSON to the three marked properties; as a struct, each
        /// copy of it is independent.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public struct SerializableProjectLinkData
        {
            [JsonProperty(ExitScenarioSessionEventDataSchema.ProjectLinkTargetScenarioKey)]
            public string ScenarioName { get; set; }
            [JsonProperty(ExitScenarioSessionEventDataSchema.ProjectLinkTargetCompanyKey)]
            public string CompanyName { get; set; }
            [JsonProperty(ExitScenarioSessionEventDataSchema.ProjectLinkTargetOfflineKey)]
            public bool Offline { get; set; }

            /// <summary>
            /// Reads three members of data, so a null argument throws NullReferenceException; the
            /// event constructor avoids this by checking for null first.
            /// </summary>
            public SerializableProjectLinkData(IProjectLinkData data)
            {
                this.ScenarioName = data.ScenarioName;
                this.CompanyName = data.CompanyName;
                this.Offline = data.Offline;
            }
        }
    }
}
