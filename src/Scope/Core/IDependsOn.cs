/*
 * A generic hook for receiving a dependency of type T through Satisfy.
 */
namespace Scope.Core
{
    public interface IDependsOn<T>
    {
        void Satisfy(T dependency);
    }
}
