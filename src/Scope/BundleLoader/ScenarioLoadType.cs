/*
 * Three load modes with implicit values: Local 0, Online 1, LocalglTFOnly 2.
 */
namespace Scope.BundleLoader
{
    public enum ScenarioLoadType
    {
        Local,
        Online,
        LocalglTFOnly
    }
}
