/*
 * Closed set of project kinds: the private constructor lets only nested classes, here Vuforia,
 * derive.
 */
namespace Scope.BundleLoader
{
    public abstract class LoadedProjectTypeInfo
    {
        private LoadedProjectTypeInfo()
        {
        }

        public sealed class Vuforia : LoadedProjectTypeInfo
        {
            public Vuforia()
            {
            }
        }
    }
}
