/*
 * Selecting this object opens Url through the assigned IScenarioUrlOpener, so both properties must
 * be set before any selection.
 */
using Scope.Core;
using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Opens the configured URL when selected
    /// </summary>
    public class UrlObjectTrigger : Selectable
    {
        public string Url { get; set; }

        public IScenarioUrlOpener UrlOpener { get; set; }

        public override void OnSelected()
        {
            base.OnSelected();
            UrlOpener.OpenURL(Url);
        }

        public override void OnSelectedNoCallback()
        {
            UrlOpener.OpenURL(Url);
        }
    }
}
