/*
 * Binds a touch-aware TextMeshPro input field to a data-binding model in both directions. Model
 * values arrive through the Text and Enabled bindings and are written into the field. User edits
 * are found by polling the field text every frame in Update. They are pushed back through the Text
 * binding either on each change or only when editing ends. oldText is the shared marker that stops
 * a value from being echoed back after it has moved in either direction.
 */
using Foundation.Databinding;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using Scope.RemoteAR.UI;

namespace Assets.Scripts.FoundationExtensions
{
    [RequireComponent(typeof (TMPTouchScreenAwareInputField))]
    [AddComponentMenu("Foundation/Databinding/TMPInputFieldBinder")]
    public class TMPInputFieldBinder : BindingBase
    {
        [HideInInspector]
        public BindingInfo EnabledBinding = new BindingInfo { BindingName = "Enabled"};
        public float SoundLag = 0.5f;
        [HideInInspector]
        public BindingInfo SubmitBinding = new BindingInfo {BindingName = "Submit"};
        [HideInInspector]
        public BindingInfo TextBinding = new BindingInfo {BindingName = "Text"};

        protected bool IsInit;
        protected float NextSound;
        /// <summary>
        /// Last text handled for the field; Update compares against it to detect
        /// typing.
        /// </summary>
        protected string oldText;

        public bool OnlySetValueOnEditEnd;
        protected TMPTouchScreenAwareInputField Target;
        public AudioClip TypeSound;

        protected void Awake()
        {
            Init();
        }

        public override void Init()
        {
            // Awake and outside callers can both reach Init, so this flag makes the listener and
            // the bindings get set up only once.
            if (IsInit)
                return;
            IsInit = true;

            // Delays the first typing sound until SoundLag seconds after initialisation.
            NextSound = Time.time + SoundLag;

            Target = GetComponent<TMPTouchScreenAwareInputField>();
            Target.onEndEdit.AddListener(SubmitText);

            TextBinding.Action = UpdateText;
            TextBinding.Filters = BindingFilter.FilterN10;
            TextBinding.FilterTypes = new[] {typeof (string)};

            SubmitBinding.Filters = BindingFilter.Filter0;

            EnabledBinding.Action = UpdateState;
            EnabledBinding.Filters = BindingFilter.FilterN10;
            EnabledBinding.FilterTypes = new[] { typeof(bool) };
        }

        private void SubmitText(string text)
        {
            var enter = Input.GetButton("Submit");
            if (!string.IsNullOrEmpty(text) && enter)
            {
                // A submit happens only when the text is non-empty and the Submit input is held as
                // editing ends. The submit member is then set with null.
                SetValue(SubmitBinding.MemberName, null);
            }

            if (OnlySetValueOnEditEnd)
            {
                UpdateText(text);
            }
        }

        private void UpdateState(object arg)
        {
            Target.interactable = (bool) arg;
        }

        protected void UpdateText(string text)
        {
            // oldText is set before pushing, so Update sees no difference and does not push the
            // same text again.
            oldText = text;
            SetValue(TextBinding.MemberName, text);
        }

        private void UpdateText(object arg)
        {
            if (Target)
                if (arg != null)
                {
                    Target.text = oldText = arg.ToString();
                }
                else
                {
                    Target.text = oldText = string.Empty;
                }
        }

        private void Update()
        {
            if (Target.text != oldText)
            {
                // Tabs are stripped and written back to the field. The next frame sees the cleaned
                // text and handles it as a normal edit.
                if (Target.text.Contains("\t"))
                {
                    Target.text = Target.text.Replace("\t", string.Empty);
                }
                else
                {
                    // Typing sounds are throttled. With SoundLag 0.5, edits at 2.0s, 2.3s and 2.6s
                    // play a sound at 2.0 and 2.6 only, because the first one moves NextSound to
                    // 2.5.
                    if (TypeSound && NextSound < Time.time)
                    {
                        Audio2DListener.PlayUI(TypeSound, 1.0f);
                        NextSound = Time.time + SoundLag;
                    }

                    if (!OnlySetValueOnEditEnd)
                    {
                        UpdateText(Target.text);
                    }
                    else
                    {
                        // In edit-end mode only the marker moves, and the model is updated later
                        // by SubmitText.
                        oldText = Target.text;
                    }
                }
            }
        }
    }
}
