/*
 * Gathers mesh indices into one set, so repeated registrations keep a single copy.
 * GetRegisteredMeshes returns that set itself, so later registrations also show up through earlier
 * results.
 */
using System.Collections.Generic;
namespace  Scope.BundleLoader
{
    public class QuizMeshRegistry : IQuizMeshRegistry
    {
        private readonly HashSet<int> registry = new HashSet<int>();
        public void RegisterMeshes(IEnumerable<int> newMeshes)
        {
            registry.UnionWith(newMeshes);
        }

        public IEnumerable<int> GetRegisteredMeshes()
        {
            return registry;
        }
    }
}
