/*
 * Holds the UI control factory and dialog provider that every coordinator subclass is given, and
 * defines event args carrying a visibility flag.
 */
using Scope.Core.UI;

namespace Scope.Core.Coordinators
{
  public class VisibilityChangedEventArgs : System.EventArgs
  {
    public bool IsVisible { get; set; }
  }

  public abstract class BaseCoordinator
  {
    protected readonly IUIControlFactory uiControlFactory;
    protected readonly IDialogProvider dialogProvider;

    public BaseCoordinator(IUIControlFactory uiControlFactory, IDialogProvider dialogProvider)
    {
      // Nulls are rejected here, so subclasses can use both fields without checking them.
      this.uiControlFactory = uiControlFactory ?? throw new System.ArgumentNullException(nameof(uiControlFactory));
      this.dialogProvider = dialogProvider ?? throw new System.ArgumentNullException(nameof(dialogProvider));
    }
  }
}
