
/*
 * An annotation that can be marked for deletion, unmarked, checked for the mark, or deleted.
 */
namespace Scope.RemoteAR
{
    public interface IDeletableAnnotation
    {
        bool IsMarkedForDeletion { get; }
        void MarkForDeletion();
        void AbortDeletion();
        void Delete();
    }
}
