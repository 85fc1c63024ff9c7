/*
 * Holds passthrough metadata as a name-value collection that can be set, read and cleared.
 */
using System.Collections.Specialized;

namespace Scope.Core
{
    public interface IPassthroughParameterProvider : IService
    {
        NameValueCollection PassthroughMetaData { get; }
        void SetMetaData(NameValueCollection nameValueCollection);
        void ClearMetaData();
    }
}
