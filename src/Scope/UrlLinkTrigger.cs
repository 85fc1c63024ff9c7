/*
 * Trigger that passes a fixed URL to the injected opener each time it fires; a null for either
 * constructor argument throws ArgumentNullException.
 */
using System;

namespace Scope
{
    public class UrlLinkTrigger : ITrigger
    {
        private readonly string url;
        private readonly Scope.Core.IScenarioUrlOpener urlOpener;

        public bool SynchronizeSelectionEvent { get { return true; } }

        public UrlLinkTrigger(Scope.Core.IScenarioUrlOpener urlOpener, string url)
        {
            this.urlOpener = urlOpener ?? throw new ArgumentNullException(nameof(urlOpener));
            this.url = url ?? throw new ArgumentNullException(nameof(url));
        }

        public void Action()
        {
            urlOpener.OpenURL(url);
        }
    }
}
