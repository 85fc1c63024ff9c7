using System;

namespace Scope.Core
{
    /// <summary>
    /// The attribute flags the annotated class as a step ui component control factory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class StepUIComponentControlFactoryAttribute : Attribute
    {
        /// <summary>
        /// The type of the component.
        /// </summary>
        public Type Component { get; private set; }

        /// <summary>
        /// StepUIComponentControlFactoryAttribute constructor.
        /// </summary>
        /// <param name="component">The type of the component.</param>
        public StepUIComponentControlFactoryAttribute(Type component)
        {
            // A null component type is stored as given, without any check.
            Component = component;
        }
    }
}
