/*
 * Base view model that wraps one annotation and re-raises its property changes as binding
 * notifications. The constructor subscribes to the annotation's PropertyChanged and Dispose
 * unsubscribes, so the view model stays attached until it is disposed. Only IsVisible is forwarded
 * here; subclasses override the handler and call it to keep that.
 */
using Foundation.Databinding;
using Scope.Core;
using System.ComponentModel;
using IAnnotation = Scope.Core.IAnnotation;

namespace Scope.RemoteAR.UI.Annotation
{
    public abstract partial class AnnotationViewModel<T> : ObservableObject, IAnnotationViewModel where T: IAnnotation
    {
        protected readonly T annotation;

        protected AnnotationViewModel(T annotation)
        {
            this.annotation = annotation;
            annotation.PropertyChanged += OnPropertyChanged;
        }

        public override void Dispose()
        {
            annotation.PropertyChanged -= OnPropertyChanged;
            base.Dispose();
        }

        public IAnnotation Annotation
        {
            get { return annotation; }
        }

        public bool IsVisible
        {
            get { return annotation.IsVisible; }
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                NotifyProperty("IsVisible", IsVisible);
            }
        }
    }
}
