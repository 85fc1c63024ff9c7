/*
 * Base for services whose CleanUp does nothing unless a subclass overrides it.
 */
namespace Scope.Core
{
    public abstract class ServiceBase : IServiceImplementer
    {
        public virtual void CleanUp() { }
    }
}
