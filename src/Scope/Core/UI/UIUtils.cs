using UnityEngine;

namespace Scope.Core.UI
{
    public class UIUtils
    {
        public static void GetScreenLandscapeWidthAndHeight(out int width, out int height)
        {
            // On mobile the larger screen dimension is reported as the width whatever the
            // orientation; for example, 1080x1920 becomes 1920x1080.
            if (Application.isMobilePlatform)
            {
                width = Mathf.Max(Screen.height, Screen.width); //Use Max and Min since width and height are flip flopped on mobile.
                height = Mathf.Min(Screen.height, Screen.width); 
            }
            else
            {
                width = Screen.width; 
                height = Screen.height;
            }
        }
    }
}
