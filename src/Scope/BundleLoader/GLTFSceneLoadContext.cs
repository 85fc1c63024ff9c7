/*
 * Carries per-scene load settings: node indices, serialized and runtime step ids, and scene id,
 * plus a selectable registry created with each instance.
 */
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public class GLTFSceneLoadContext
    {
        public IEnumerable<int> SceneNodes { get; set; }
        public System.Guid SerializedStepId { get; set; }
        public int RuntimeStepId { get; set; }
        public int SceneId { get; set; }
        public IStepSelectableRegistry StepSelectableRegistry { get; } = new StepSelectableRegistry();
    }
}
