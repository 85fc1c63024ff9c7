namespace Scope.Core.NetworkServices
{
  /// <summary>
  /// Teturn server credentials that are time-sensitive.
  /// </summary>
  public interface IExpiringServerCredentials
  {
    string Username { get; }
    string Password { get; }

    /// <summary>
    /// TTL limits how long Username and Password stay usable, so fetch fresh credentials after it
    /// passes.
    /// </summary>
    int TTL { get; }
  }
}
