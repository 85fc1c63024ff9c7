/*
 * UI data for one step: its Guid, active template name and the components it contains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IStepUIData
    {
        Guid StepID { get; }
        string ActiveTemplateName { get; }
        IEnumerable<IStepUIComponent> Components { get; }
    }
}
