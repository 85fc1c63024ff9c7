using System;

namespace Scope.Core
{
    /// <summary>
    /// UIControlAttribute that can be applied to interfaces
    /// to provide context on how those interfaces are implemented.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class UIControlAttribute : Attribute
    {
        /// <summary>
        /// The type of the interface.
        /// </summary>
        public Type Interface { get; private set; }

        /// <summary>
        /// The type of the builder implementation for the interface.
        /// </summary>
        public Type Builder { get; private set; }

        /// <summary>
        /// The optional target platform for the interface builder.
        /// </summary>
        public string PlatformType { get; private set; }

        /// <summary>
        /// UIControlRecognition attribute constructor.
        /// </summary>
        /// <param name="interfaceType">The type of the interface.</param>
        /// <param name="builderType">The type of the builder implementation for the interface.</param>
        /// <param name="platformType">The optional target platform for the interface builder.</param>
        public UIControlAttribute(Type interfaceType, Type builderType, string platformType = null)
        {
            // None of the arguments are checked; a null platformType is the default and is kept as
            // null.
            Interface = interfaceType;
            Builder = builderType;
            // Any platform matching against this string is left to whoever reads the attribute.
            PlatformType = platformType;
        }
    }
}
