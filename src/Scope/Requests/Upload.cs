/*
 * Wraps one field name, data array, file name and content type into one-element arrays for the
 * multi-file upload base.
 */
using Scope.Core;

namespace Scope.Requests
{
    public abstract class Upload<T> : MultiUpload<T>
    {
        protected Upload(IUser user, string url, string fieldName, byte[] data, string fileName, string contentType) : base(user: user, url: url, fieldNames: new[] { fieldName }, data: new[] { data }, fileNames: new[] { fileName }, contentTypes: new[] { contentType })
        {
        }
    }
}
