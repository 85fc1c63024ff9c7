/*
 * Enumerates the value kinds a checklist item reports as IChecklistItem.ValueType.
 */
namespace Scope
{
    public enum ChecklistItemType
    {
        Text,
        Boolean,
        Number,
        Photo,
        MultiOption,
        YesNoOption,
        Barcode,
        MultiSelect,
        MultiOption3d,
        MultiSelect3d
    }
}
