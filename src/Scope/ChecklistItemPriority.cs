/*
 * Enumerates the priority levels an IChecklistItem reports through Priority.
 */
namespace Scope
{
    public enum ChecklistItemPriority
    {
        ForceView,
        Passive,
        MustRespond,
        AutoOpen
    }
}
