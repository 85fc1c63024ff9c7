/*
 * Returns a float scale factor for the screen.
 */
namespace Scope.RemoteAR.UI
{
    public interface IScreenScaleFactor
    {
        float GetScaleFactor();
    }
}
