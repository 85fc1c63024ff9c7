using System;

/// <summary>
/// Extensions for SerializableModality
/// </summary>
namespace Scope.BundleLoader
{
    public static class SerializableModalityExtensions
    {
        /// <summary>
        /// Convert a Serializable modality to a Mono Modality type
        /// </summary>
        /// <param name="modality">The serializable modality-type to convert</param>
        /// <returns>Converted ARTracker.Modality</returns>
        /// <exception cref="NotImplementedException">Provided an unsupported SerializableModality</exception>
        public static Modality ToModality(this SerializableModality modality)
        {
            // Only Device and Standalone are mapped. Any other value throws. Because
            // ApplyCommonProperties calls this, an unsupported modality makes building that
            // trackable fail.
            switch (modality)
            {
                case SerializableModality.Device:
                    return Modality.Device;
                case SerializableModality.Standalone:
                    return Modality.Standalone;
                default:
                    throw new NotImplementedException($"Serializable modality {modality} is not supported");
            }
        }
    }
}
