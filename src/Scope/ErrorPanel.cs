/*
 * Shows an error text in this panel and hides the panel again when the accept button is clicked.
 * ShowMessage activates the panel and selects the button so the message can be confirmed straight
 * away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
    public class ErrorPanel : MonoBehaviour
    {
        public Text message;
        public Button accept;

        public void ShowMessage(string message)
        {
            this.message.text = message;
            gameObject.SetActive(true);
            accept.Select();
        }

        void Start()
        {
            accept.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
