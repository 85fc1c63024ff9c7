namespace Scope.Core.Coordinators
{
  /// <summary>
  /// Marks a coordinator, the object that drives one flow of views and dialogs.
  /// </summary>
  public interface ICoordinator
  {
  }
}
