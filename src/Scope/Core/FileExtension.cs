using System.Collections.Generic;
using System.Linq;


namespace Scope.Core
{
    /// <summary>
    /// Defines the allowed file extension and holds a short description of the file's content.
    /// </summary>
    public class FileExtension
    {
        /// <summary>
        /// The file extension.
        /// </summary>
        public string Extension { get; }


        /// <summary>
        /// Creates a new instance of the <see cref="FileExtension"/> type.
        /// </summary>
        /// <param name="extension">The file extension.</param>
        public FileExtension(string extension)
        {
            // The extension is stored without a leading dot and without changing its case.
            Extension = extension;
        }
    }

    /// <summary>
    /// Helper class that provide some static and readonly file extension collections that can be used for WCM.
    /// </summary>
    public static class FileExtensionHelper
    {
        /// <summary>
        /// A list of various image file extensions.
        /// </summary>
        public static readonly IEnumerable<FileExtension> IMAGES = new[]
        {
            new FileExtension("gif"),
            new FileExtension("jpeg"),
            new FileExtension("jpg"),
            new FileExtension("png"),
            new FileExtension("svg")
        };

        /// <summary>
        /// A list of various document file extensions.
        /// </summary>
        public static readonly IEnumerable<FileExtension> DOCUMENTS = new[]
        {
            new FileExtension("doc"),
            new FileExtension("docx"),
            new FileExtension("pdf"),
            new FileExtension("odt"),
            new FileExtension("rtf"),
            new FileExtension("tex"),
            new FileExtension("txt")
        };

        /// <summary>
        /// A list of various data related file extensions.
        /// </summary>
        public static readonly IEnumerable<FileExtension> DATA = new[]
        {
            new FileExtension("csv"),
            new FileExtension("dat"),
            new FileExtension("log"),
            new FileExtension("xml"),
            new FileExtension("dmp")
        };

        /// <summary>
        /// A list of various spreadsheet file extensions.
        /// </summary>
        public static readonly IEnumerable<FileExtension> SPREADSHEET = new[]
        {
            new FileExtension("xls"),
            new FileExtension("xlsm"),
            new FileExtension("xlsx")
        };

        /// <summary>
        /// A list of various slide show presentation file extensions.
        /// </summary>
        public static readonly IEnumerable<FileExtension> PRESENTATION = new[]
        {
            new FileExtension("key"),
            new FileExtension("pps"),
            new FileExtension("ppt"),
            new FileExtension("pptx")
        };

        /// <summary>
        /// A list of various audio file extensions.
        /// </summary>
        public static readonly IEnumerable<FileExtension> AUDIO = new[]
        {
            new FileExtension("mp3"),
            new FileExtension("ogg"),
            new FileExtension("wav")
        };

        /// <summary>
        /// A list of various videl file extensions.
        /// </summary>
        public static readonly IEnumerable<FileExtension> VIDEO = new[]
        {
            new FileExtension("avi"),
            new FileExtension("mp4"),
            new FileExtension("mpg"),
            new FileExtension("mpeg")
        };

        /// <summary>
        /// Creates a new collection of all provided file extension types.
        /// </summary>
        /// <param name="types">A list of file extension types to be merged.</param>
        public static IEnumerable<FileExtension> CreateExtensionCollection(params IEnumerable<FileExtension>[] types)
        {
            // Collections are concatenated in argument order, so an extension listed in two
            // collections appears twice.
            var concat = new List<FileExtension>();
            foreach (var fileExtensions in types)
            {
                // A null element in types makes AddRange throw ArgumentNullException.
                concat.AddRange(fileExtensions);
            }
            // Returning an array copy means later changes to the input collections do not show up
            // in the result.
            return concat.ToArray();
        }
    }
}
