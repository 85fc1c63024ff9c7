/*
 * A read-write on/off flag with an event raised when it is toggled.
 */
using System;
namespace Scope.Core
{
  public interface ITogglableService
  {
    bool IsToggledOn { get; set; }

    event EventHandler OnToggled;
  }
}
