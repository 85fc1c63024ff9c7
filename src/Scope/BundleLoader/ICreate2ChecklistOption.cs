namespace Scope.BundleLoader
{
    /// <summary>
    /// One of the possible answer options for a checklist item
    /// </summary>
    public interface ICreate2ChecklistOption
    {
        /// <summary>
        /// Options can provide an optional 3D highlight for an associated 3D object
        /// The 3D object has to be somewhere in the bundle to have a valid node index
        /// This is set by the ICalloutDataDeserializer post-loading so it can look up references to the actual nodes in Unity
        /// </summary>
        public int? NodeFor3DItem { get; set; }

        /// <summary>
        /// Options can provide an offset for the highlight
        /// This used to be set for callouts but now it is set for 3D highlights in particular
        /// </summary>
        public SerializableVector3 HighlightOffset { get; set; }

        /// <summary>
        /// Textual description of the option
        /// Not neccesarily displayed, just may be labelled
        /// </summary>
        string Description { get; }
        
        /// <summary>
        /// Whether or not this is the correct answer or not
        /// Behind-the-scenes identifier
        /// </summary>
        bool Correct { get; set; }
    }
}
