/*
 * Records a call connecting or disconnecting within a scenario session as event data. The abstract
 * base holds the call's session id and a user link. The two subclasses add nothing except a fixed
 * event name, so both events serialize the same two fields.
 */
using System;
using Newtonsoft.Json;

namespace Scope.Core
{
    public abstract class CallScenarioSessionEventData : ScenarioSessionEventData
    {
        /// <summary>
        /// Kept as a Guid and exposed only as text, so JSON readers see the Guid.ToString() form
        /// rather than a Guid value.
        /// </summary>
        readonly Guid callSessionGuid;
        [JsonProperty(PropertyName = "call_session_guid")]
        public string CallSessionGUID { get { return callSessionGuid.ToString(); } }

        [JsonProperty(PropertyName = "user_permalink")]
        public UserPermaLink UserPermaLink { get; set; }

        public CallScenarioSessionEventData(Guid callSessionGuid, UserPermaLink connectedUserPermalink)
        {
            this.callSessionGuid = callSessionGuid;
            // Both subclasses pass their user link straight through here, so the remote user of a
            // connect and the connected user of a disconnect land under the same key.
            this.UserPermaLink = connectedUserPermalink;
        }
    }

    public class CallConnectedScenarioSessionEventData : CallScenarioSessionEventData
    {
        public override string EventName
        {
            get { return "call_connect"; }
        }

        public CallConnectedScenarioSessionEventData(Guid callSessionGuid, UserPermaLink remoteUserPermalink) : base(callSessionGuid, remoteUserPermalink)
        {
        }
    }

    public class CallDisconnectedScenarioSessionEventData : CallScenarioSessionEventData
    {
        public override string EventName
        {
            get { return "call_disconnect"; }
        }

        public CallDisconnectedScenarioSessionEventData(Guid callSessionGuid, UserPermaLink connectedUserPermalink) : base(callSessionGuid, connectedUserPermalink)
        {
        }
    }
}
