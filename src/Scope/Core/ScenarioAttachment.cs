/*
 * Immutable description of one attachment: file name, asset path, display name, step id and byte
 * size, fixed at construction.
 */
namespace Scope.Core
{
    public class ScenarioAttachment
    {
        public string AssetPath { get; }
        public string Filename { get; }
        public string DisplayName { get; }

        public int StepId { get; }

        public long Size { get; }

        /// <summary>
        /// Argument order is filename then assetPath; swapping them still compiles but mixes up the
        /// two strings.
        /// </summary>
        public ScenarioAttachment(string filename, string assetPath, string displayName, int stepId, long size)
        {
            Filename = filename;
            StepId = stepId;
            AssetPath = assetPath;
            Size = size;
            DisplayName = displayName;
        }
    }
}
