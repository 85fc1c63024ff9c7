namespace Scope.Core
{
    /// <summary>
    /// Wrapper for a device's capabilities of operating workinstructions.
    /// </summary>
    public readonly struct Capabilities
    {
        /// <summary>
        /// Whether the device supports annotations.
        /// </summary>
        public readonly bool SupportsAnnotation;

        /// <summary>
        /// Whether the device supports speech bubbles.
        /// </summary>
        public readonly bool SupportsSpeechBubbles;

        /// <summary>
        /// Whether the device supports precision mode.
        /// </summary>
        public readonly bool SupportsPrecisionMode;

        /// <summary>
        /// Whether the device supports annotation persistance.
        /// </summary>
        public readonly bool SupportsPersistentAnnotations;

        /// <summary>
        /// Whether the device supports camera swap.
        /// </summary>
        public readonly bool SupportsCameraSwap;

        /// <summary>
        /// Whether the device supports opening documents.
        /// </summary>
        public readonly bool SupportsDocumentViewer;

        /// <summary>
        /// Constructor for the <see cref="Capabilities"/> struct.
        /// </summary>
        /// <param name="supportsAnnotation"></param>
        /// <param name="supportsSpeechBubbles"></param>
        /// <param name="supportsPrecisionMode"></param>
        /// <param name="supportsPersistentAnnotations"></param>
        /// <param name="supportsDocumentViewer"></param>
        /// <param name="supportsCameraSwap"></param>
        public Capabilities(bool supportsAnnotation,
                            bool supportsSpeechBubbles,
                            bool supportsPrecisionMode,
                            bool supportsPersistentAnnotations,
                            bool supportsDocumentViewer,
                            bool supportsCameraSwap)
        {
            SupportsAnnotation = supportsAnnotation;
            SupportsSpeechBubbles = supportsSpeechBubbles;
            SupportsPrecisionMode = supportsPrecisionMode;
            SupportsPersistentAnnotations = supportsPersistentAnnotations;
            SupportsDocumentViewer = supportsDocumentViewer;
            SupportsCameraSwap = supportsCameraSwap;
        }
        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj is Capabilities)
            {
                // Unboxing is safe here only because the type test above passed; any other type,
                // including null, returns false.
                var o = (Capabilities)obj; // We are unboxing this object because it is in fact a Capabilities struct

                // Every field is compared, so two values are equal only when all six capability
                // flags agree.
                return o.SupportsSpeechBubbles == this.SupportsSpeechBubbles
                    && o.SupportsPrecisionMode == this.SupportsPrecisionMode
                    && o.SupportsAnnotation == this.SupportsAnnotation
                    && o.SupportsPersistentAnnotations == this.SupportsPersistentAnnotations
                    && o.SupportsCameraSwap == this.SupportsCameraSwap
                    && o.SupportsDocumentViewer == this.SupportsDocumentViewer;
            }
            return false;
        }
        /// <inheritdoc />
        public override int GetHashCode() =>
            (SupportsSpeechBubbles, SupportsPrecisionMode, SupportsAnnotation,
                SupportsPersistentAnnotations, SupportsCameraSwap, SupportsDocumentViewer).GetHashCode();
    }
}
