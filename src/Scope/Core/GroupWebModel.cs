/*
 * Data holder that pairs a group's unique identifier string with its display name.
 */
namespace Scope.Core
{
    public class GroupWebModel
    {
        public string UniqueIdentifier { get; set; }
        public string Name { get; set; }
    }
}
