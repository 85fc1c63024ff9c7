/*
 * Processes PNG bytes with a filename asynchronously, returning upload completion data.
 */
using System.Threading.Tasks;

namespace Scope
{
    public interface IPhotoProcessor
    {
        Task<PhotoUploadCompleteEventArgs> ProcessPNGAsync(byte[] pngBytes, string filename);
    }
}
