using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
    [RequireComponent(typeof(Button))]
    public class Previous : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            // Navigates back, passing the current user's permalink.
            GetComponent<Button>().onClick.AddListener(() => {
                ScopeSDK.sdk.Previous(NavigationSources.BackButton, ScopeSDK.sdk.User.PermaLink);
            });
        }
    }
}
