/*
 * A step UI component that also exposes a UI variables service.
 */
using Scope.Core;
namespace Scope
{
  public interface IStepUIVariableComponent : IStepUIComponent
    {
        IUIVariables UIVariables { get; }
    }
}
