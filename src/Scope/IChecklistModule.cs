/*
 * Contract to find a step's checklist, gather every item and clear.
 */
using System.Collections.Generic;
namespace Scope
{
    public interface IChecklistModule
    {
        void Clear();
        IChecklist ChecklistForStep(IStep step);
        IEnumerable<IChecklistItem> GatherAllItems();
    }
}
