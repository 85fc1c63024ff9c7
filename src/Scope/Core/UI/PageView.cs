/*
 * Base class for page views that adds a title and an optional bar action. By default it reports no
 * action, no icon and no callback.
 */
using System;
using UnityEngine;

namespace Scope.Core.UI
{
    public abstract class PageView : BaseView, IPageView, INavigationPage
    {
        public virtual string Title { get; protected set; }
        public virtual bool HasBarAction { get { return false; } }
        public virtual Sprite ActionIcon { get { return null; } }
        public virtual Action BarAction { get { return null; } }
    }
}
