/*
 * Holds a user's mutable progress, state and resumable session id for a scenario. NO_SESSION marks
 * the no-session state, with zero progress and a null session id.
 */
using System;
using Scope.Core;

namespace Scope.WebModels {
    public class ScenarioPersistentPerUserInfo : IScenarioPersistentPerUserInfo {
        public float Progress { get; set; }
        public PersistentPerUserState State { get; set; }
        public string ResumableSessionGuid { get; set; }

        public ScenarioPersistentPerUserInfo() {}

        /// <summary>
        /// A single instance is shared by every user of it, and its setters are public, so changing
        /// it affects all of them.
        /// </summary>
        public static readonly ScenarioPersistentPerUserInfo NO_SESSION = new ScenarioPersistentPerUserInfo {
            State = PersistentPerUserState.NoSession,
        };
    }
}
