/*
 * Adds a Billboard component to the node named by the billboard data, configures it from that data
 * and marks the node with a Create2ScopeAsset. Node indices are resolved through the import
 * context; an absent target, or one the context cannot resolve, leaves the billboard without a
 * target object.
 */
using System;

namespace Scope.BundleLoader
{
    public class BillboardBuilder : IBillboardBuilder
    {
        private readonly IGLTFSceneImportContext context;

        public BillboardBuilder(IGLTFSceneImportContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public Billboard Build(IBillboardData data)
        {
            var transform = context.GetTransformForIndex(data.NodeIndex);

            var options = new BillboardOptions
            {
                Enabled = true,
                LockX = data.LockX,
                LockY = data.LockY,
                LockZ = data.LockZ,
                OffsetRotation = data.OffsetRotation.ToUnityVector3Raw(),
                ForceRotateAboutCenter = data.ForceRotateAboutCenter,
                Target = data.Target.HasValue 
                    ? context.GetTransformForIndex(data.Target.Value)?.gameObject : null,
                OverrideRotationAnimations = data.OverrideRotationAnimations
            };

            var components = transform.gameObject.AddComponent<Billboard>();
            components.BillboardOptions = options;
            components.Space = Billboard.ContentSpace.Create2;

            ScopeAsset.FindOrCreate<Create2ScopeAsset>(transform.gameObject, true, false, true);

            return components;
        }
    }
}
