/*
 * Carries the voice control nodes and dynamic node parents from a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scope.RemoteAR.VoiceCommands
{
    public class VoiceControlsLoadedArgs : EventArgs
    {
        public readonly IEnumerable<IVoiceControlNode> Nodes;
        public readonly IEnumerable<IDynamicVoiceControlNodeParent> DynamicNodeParents;
        public VoiceControlsLoadedArgs(IEnumerable<IVoiceControlNode> nodes, IEnumerable<IDynamicVoiceControlNodeParent> dynamicNodeParents)
        {
            Nodes = nodes;
            // A null parent list becomes an empty sequence so handlers can enumerate it without a
            // check; Nodes is kept as passed.
            DynamicNodeParents = dynamicNodeParents ?? Enumerable.Empty<IDynamicVoiceControlNodeParent>();
        }
    }
}
