/*
 * A barcode scan result: the source image, the decoded text, the format name and a metadata
 * collection.
 */
using System.Collections.Generic;

namespace Scope
{
    public interface IBarcodeResult
    {
        IChecklistImage Image { get; }
        string Text { get; }
        string Format { get; }
        ICollection<BarcodeMetadata> Metadata { get; }
    }
}
