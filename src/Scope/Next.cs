using Scope;
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
    /// <summary>
    /// Atttach to Button that moves to next Scene
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Next : MonoBehaviour
    {
        void Start()
        {
            var button = GetComponent<Button>();
            button.onClick.AddListener(() => {
                // Passes the user's permalink so navigation stays tied to the current user link.
                ScopeSDK.sdk.Next(NavigationSources.NextButton, ScopeSDK.sdk.User.PermaLink);
            });
        }
    }
}
