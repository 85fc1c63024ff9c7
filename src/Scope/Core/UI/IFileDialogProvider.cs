/*
 * File picker shown with a title, optionally limited to a maximum size and a set of extensions,
 * that returns the selection asynchronously.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Scope.Core.UI
{
    public interface IFileDialogProvider {
        Task<FileDialogSelection> ShowFilePicker(string title);
        Task<FileDialogSelection> ShowFilePicker(string title, FileSize maxFileSize,
                                                 IEnumerable<FileExtension> extentions);
    }
}
