/*
 * Contract with the single query IsAuthoring for callers that branch on it.
 */
namespace Scope
{
    public interface IAuthoringInformation
    {
        bool IsAuthoring();
    }
}
