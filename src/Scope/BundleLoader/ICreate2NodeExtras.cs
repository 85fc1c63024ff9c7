using System.Collections.Generic;

namespace Scope.BundleLoader
{
    /// <summary>
    /// All extras of one node. Any list may be empty when the node has none of that kind.
    /// </summary>
    public interface ICreate2NodeExtras
    {
        /// <summary>
        /// Override for visibility at scenario level (e.g. for use on hub)
        /// </summary>
        public IReadOnlyList<INodeVisibility> VisibilitySettings { get; }
        /// <summary>
        /// Triggers that run when this node is interacted with.
        /// </summary>
        public IReadOnlyList<ITriggerData> ObjectTriggers { get; }
        public IReadOnlyList<ICalloutData> CalloutData { get; }
        public IReadOnlyList<IAudioSourceData> AudioSources { get; }
        public IReadOnlyList<IKHRLightReference> LightReferences { get; }
        public IReadOnlyList<IBillboardData> BillboardData { get; }
        public IReadOnlyList<IText3DData> Text3DData { get; }
    }
}
