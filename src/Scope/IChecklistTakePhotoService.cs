using System;
using System.Collections;
using System.Threading.Tasks;
using Scope.Core;

namespace Scope
{
    /// <summary>Services which can trigger a call to action to take a photo on the device.</summary>
    public interface IChecklistTakePhotoService : IService
    {
        /// <summary>
        /// Raised to prompt the user to take a photo.
        /// </summary>
        event EventHandler<TakePhotoEventArgs> TakePhotoEvent;
        /// <summary>
        /// A coroutine that waits delaySeconds before capturing, then reports the image through
        /// onRetrieved.
        /// </summary>
        IEnumerator TakePhoto(EventHandler<TakePhotoImageEventArgs> onRetrieved, int delaySeconds);

        bool Processing { get; }

        /// <summary>
        /// Hands PNG bytes to the registered photo processor.
        /// </summary>
        Task<PhotoUploadCompleteEventArgs> ProcessPhotoPNG(byte[] textureBytes, string filename);

        /// <summary>
        /// The processor that ProcessPhotoPNG delegates to.
        /// </summary>
        void RegisterPhotoProcessor(IPhotoProcessor photoUploader);
    }
}
