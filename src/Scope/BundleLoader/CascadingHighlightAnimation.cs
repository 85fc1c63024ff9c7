/*
 * After the base color animation runs each frame, copies the channel asset's highlight color onto
 * every asset in its subtree.
 */
namespace Scope.BundleLoader
{
    public class CascadingHighlightAnimation : ColorAnimation
    {
        protected override void PerformAnimation(float factor, float time)
        {
            base.PerformAnimation(factor, time);

            foreach (ScopeAsset child in channel.scopeAsset.AllAssetsInSubtree)
            {
                child.HighlightColor = channel.scopeAsset.HighlightColor;
            }
        }
    }
}
