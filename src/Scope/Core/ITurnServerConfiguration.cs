/*
 * Custom TURN server host and credentials; only the URI is writable.
 */
namespace Scope.Core
{
  public interface ITurnServerConfiguration
  {
    string CustomTurnHost { get; }
    string CustomTurnUsername { get; }
    string CustomTurnPassword { get; }
    string CustomTurnURI { get; set; }
  }
}
