/*
 * Step UI component exposing its set of insets and a visibility flag, initialized asynchronously.
 */
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public interface IInsetCollectionComponent : IStepUIComponent, IStepUIComponentInitializer
    {
        public IEnumerable<IInset> Insets { get; }

        public bool Visible { get; }
    }
}
