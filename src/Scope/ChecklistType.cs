/*
 * Tells a form checklist from a quiz, as held in IChecklist.Type.
 */
namespace Scope
{
    public enum ChecklistType
    {
        Form,
        Quiz,
    }
}
