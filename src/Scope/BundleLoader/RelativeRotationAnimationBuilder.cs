/*
 * Builds a RelativeRotationAnimation from any of three rotation fragment types, converting pivot
 * and axis vectors to Unity's handedness and negating the angle. The types differ in where the
 * rotation happens. A general rotation picks its pivot by mode, a pivot rotation always has a
 * pivot, and a self rotation has none and uses a local axis.
 */
using Scope.Core;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="RelativeRotationAnimation"/> with a <see cref="ITimeLineFragment"/>
    /// </summary>
    public class RelativeRotationAnimationBuilder : IScopeAnimationBuilder
    {
        private readonly ContentTransformProvider contentTransformProvider;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is TransformRotateFragment
                || fragment is TransformRotatePivotFragment
                || fragment is TransformRotateSelfFragment;
        }

        public RelativeRotationAnimationBuilder(ContentTransformProvider contentTransformProvider)
        {
            this.contentTransformProvider = contentTransformProvider ?? throw new ArgumentNullException(nameof(contentTransformProvider));
        }

        /// <inheritdoc />
        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            // Types are tested in order and each branch returns, so a fragment matching none of
            // them reaches the exception at the end.
            if (fragment is TransformRotateFragment fr)
            {
                // Flip angle compared to other platforms, because free control is done on client side
                // in which allow clockwise rotation is the negative direction.
                var animation = new RelativeRotationAnimation(contentTransformProvider)
                {
                    Pivot = (fr.Mode == TransformRotateFragment.RotationMode.AroundPivot)
                        ? (Vector3?)fr.Pivot.ToUnityVector3ConvertHandedness()
                        : null,
                    Axis = fr.Axis.ToUnityVector3ConvertHandedness(),
                    Angle = -fr.Angle,
                    AxisInLocalSpace = false
                };
                // Here the pivot is set only in AroundPivot mode; other modes leave it null, and
                // the axis is not taken in local space. An angle of 90 becomes -90.
                return Task.FromResult((ScopeAnimation) animation);
            }
            if (fragment is TransformRotatePivotFragment frp)
            {
                // The pivot fragment always gets a pivot and also negates its angle, so 45 becomes
                // -45, like the other branches.
                var animation = new RelativeRotationAnimation(contentTransformProvider)
                {
                    Pivot = frp.Pivot.ToUnityVector3ConvertHandedness(),
                    Axis = frp.Axis.ToUnityVector3ConvertHandedness(),
                    Angle = -frp.Angle,
                    AxisInLocalSpace = false
                };
                return Task.FromResult((ScopeAnimation)animation);
            }
            if (fragment is TransformRotateSelfFragment frs)
            {
                // Flip angle compared to other platforms, because free control is done on client side
                // in which allow clockwise rotation is the negative direction.
                var animation = new RelativeRotationAnimation(contentTransformProvider)
                {
                    Pivot = null,
                    Axis = frs.Axis.ToUnityVector3ConvertHandedness(),
                    Angle = -frs.Angle,
                    AxisInLocalSpace = true
                };
                // Only this branch sets AxisInLocalSpace to true, and it never sets a pivot.
                return Task.FromResult((ScopeAnimation)animation);
            }

            // Only reached if Build is called for a fragment that CanBuild would reject.
            throw new FailedToCreateTimelineFragmentException("Unexpected Fragment Type", nodeId, fragment);
        }
    }
}
