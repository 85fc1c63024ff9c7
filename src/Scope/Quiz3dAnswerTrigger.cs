/*
 * Represents one answer option of a 3D quiz question as a selectable object in the scene. When
 * enabled, it captures the callout's colors, builds a faded alternate palette and the short and
 * full labels, and, if primary, registers outline, highlight-sphere and voice-command effects. It
 * subscribes to checklist and item events, all of which funnel into UpdateState. Selecting it
 * changes the item's value, then refreshes effects and callout. The callout style is chosen from
 * selection, submission, correctness, attempts and reveal settings, mapped to colors and a title,
 * and written to the callout model.
 */
using System;
using System.Linq;
using Scope.UI;
using UnityEngine;

namespace Scope
{
    public class Quiz3dAnswerTrigger : Selectable
    {
        #region Properties

        /// <summary>
        /// Only a trigger marked primary registers and toggles the outline, highlight sphere and
        /// voice command; other triggers still change the value and restyle their callout.
        /// </summary>
        public bool IsPrimaryTrigger { get; set; }
        /// <summary>
        /// Index into the item's Options, AnswerLabels, AnswerHighlightOffsets and
        /// IsQuizOptionCorrect lists, so it must be in range for each of them.
        /// </summary>
        public int AnswerIndex { get; set; }
        public IChecklistItem ChecklistItem { get; set; }
        public IChecklist Checklist { get; set; }
        public CalloutView Callout { get; set; }
        public IOutlineEffectService OutlineEffectService { get; set; }
        public IHighlightSphereEffectService HighlightSphereEffectService { get; set; }
        public IVoiceCommandService VoiceCommandService { get; set; }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Fixed colors for the Correct and Incorrect callout styles, which use white title text on
        /// top of them.
        /// </summary>
        private static readonly Color correctCalloutColor = new Color32(0x26, 0xBB, 0x66, 0xFF);
        private static readonly Color incorrectCalloutColor = new Color32(0xEB, 0x57, 0x57, 0xFF);

        private Color defaultTitleBackgroundColor;
        private Color defaultTextColor;
        private Color defaultLineColor;
        private CalloutView defaultColorsCallout;

        private Color alternateTitleBackgroundColor;
        private Color alternateTextColor;
        private Color alternateLineColor;

        private string partialLabel;
        private string fullLabel;

        #endregion Fields

        #region MonoBehaviour Methods

        private void OnEnable()
        {
            if (Callout != null)
            {
                // The callout's colors are captured once as the default style, so later
                // restyling can always return to them.
                if (defaultColorsCallout != Callout)
                {
                    defaultColorsCallout = Callout;
                    defaultTitleBackgroundColor = Callout.Model.TitleBackgroundColor;
                    defaultTextColor = Callout.Model.TitleTextColor;
                    defaultLineColor = Callout.Model.LineColor;
                }

                // The alternate colors keep the default hue and scale alpha by 0.4, so an opaque
                // title background with alpha 1 becomes alpha 0.4. They are recomputed on each
                // enable from the stored defaults, never from already faded values.
                alternateTitleBackgroundColor = new Color(
                    defaultTitleBackgroundColor.r,
                    defaultTitleBackgroundColor.g,
                    defaultTitleBackgroundColor.b,
                    defaultTitleBackgroundColor.a * 0.4f);
                alternateTextColor = new Color(defaultTextColor.r, defaultTextColor.g, defaultTextColor.b, defaultTextColor.a * 0.4f);
                alternateLineColor = new Color(defaultLineColor.r, defaultLineColor.g, defaultLineColor.b, defaultLineColor.a * 0.4f);

                // The partial label is just the answer's label, and the full label appends the
                // option text: label "B" with option "Valve" gives "B) Valve". Both are built only
                // when a callout is assigned.
                partialLabel = ChecklistItem.AnswerLabels[AnswerIndex];
                fullLabel = $"{ChecklistItem.AnswerLabels[AnswerIndex]}) {ChecklistItem.Options[AnswerIndex]}";
            }

            if (IsPrimaryTrigger)
            {
                OutlineEffectService.RegisterOutline(transform);
                OutlineEffectService.ConfigureOutlineColor(ChecklistItem.HighlightColorFor3D);

                // The sphere uses the item's highlight color and size, plus this answer's own
                // offset, and animates on its own.
                HighlightSphereEffectService.RegisterHighlight(gameObject, new Highlight
                {
                    Color = ChecklistItem.HighlightColorFor3D,
                    Scale = ChecklistItem.HighlightSize,
                    GetGameObject = () => gameObject,
                    Offset = ChecklistItem.AnswerHighlightOffsets[AnswerIndex],
                    AutomaticallyAnimate = true
                });

                var voiceCommand = ChecklistItem.GetVoiceCommandForOption(AnswerIndex);

                if (!voiceCommand.IsNullOrEmpty())
                {
                    // The voice command selects this answer exactly as a click would, including
                    // the submitted check in OnSelected.
                    VoiceCommandService.Register(voiceCommand, (_, __) => OnSelected());
                }
            }

            // These handlers are removed again in OnDisable, so each enable and disable pair
            // leaves the event lists as they were. Checklist and ChecklistItem must be assigned
            // before the object is enabled.
            Checklist.QuizSubmitted += OnQuizSubmitted;
            Checklist.QuizRetryStarted += OnQuizRetryStarted;
            ChecklistItem.CompletionStatusChanged += OnChecklistItemCompletionStatusChanged;
            Checklist.QuizSubmissionResumed += OnQuizSubmissionResumed;
            Checklist.QuizTryAgainResumed += OnQuizTryAgainResumed;
            ChecklistItem.ChecklistResumed += OnChecklistItemResumed;

            // Applies the current answer state at once, since events raised while the object was
            // disabled were not received.
            UpdateState();
        }

        private void OnDisable()
        {
            // Mirrors the registrations made in OnEnable; the voice command text is looked up
            // again from the item to unregister it.
            if (IsPrimaryTrigger)
            {
                OutlineEffectService.UnregisterOutline(transform);
                HighlightSphereEffectService.UnregisterHighlight(gameObject);

                var voiceCommand = ChecklistItem.GetVoiceCommandForOption(AnswerIndex);

                if (!voiceCommand.IsNullOrEmpty())
                {
                    VoiceCommandService.Unregister(voiceCommand);
                }
            }

            Checklist.QuizSubmitted -= OnQuizSubmitted;
            Checklist.QuizRetryStarted -= OnQuizRetryStarted;
            ChecklistItem.CompletionStatusChanged -= OnChecklistItemCompletionStatusChanged;
            Checklist.QuizSubmissionResumed -= OnQuizSubmissionResumed;
            Checklist.QuizTryAgainResumed -= OnQuizTryAgainResumed;
            ChecklistItem.ChecklistResumed -= OnChecklistItemResumed;
        }

        #endregion MonoBehaviour Methods

        #region Selectable

        public override void OnSelected()
        {
            // After submission, selections are ignored entirely and no callback is raised.
            if (Checklist.IsQuestionSubmitted)
            {
                return;
            }

            // Raises the shared selection callback before the item's value is changed.
            base.OnSelected();

            // Either 3d multi option or multi select
            bool optionAlreadySelected = ChecklistItem.IsOptionSelected(AnswerIndex);
            if (ChecklistItem.ValueType == ChecklistItemType.MultiOption3d)
            {
                // Single option: picking the answer already chosen clears the value, and any other
                // pick replaces the previous answer.
                if (optionAlreadySelected)
                {
                    ChecklistItem.ClearValue();
                }
                else
                {
                    ChecklistItem.SetValue(ChecklistItem.Options[AnswerIndex]);
                }
            }
            else if (ChecklistItem.ValueType == ChecklistItemType.MultiSelect3d)
            {
                // Multi-select: a chosen answer is filtered out by its option text, and an
                // unchosen one is appended. For example, value [A, C] with this answer B becomes
                // [A, C, B].
                if (optionAlreadySelected)
                {
                    var filteredOptions = ChecklistItem.StringCollectionValue
                        .Where(o => o != ChecklistItem.Options[AnswerIndex]);
                    ChecklistItem.SetValue(filteredOptions);
                }
                else
                {
                    var addedOption = ChecklistItem.StringCollectionValue
                        .Concat(new string[] { ChecklistItem.Options[AnswerIndex] });
                    ChecklistItem.SetValue(addedOption);
                }
            }

            // The new selection state is the opposite of the one read before the value changed.
            UpdateEffects(!optionAlreadySelected);
            UpdateCallout();
        }

        public override void OnSelectedNoCallback()
        {
            // Reads the selection from the item instead of toggling it, so the display updates
            // without changing the value or raising the callback.
            bool isSelected = ChecklistItem.IsOptionSelected(AnswerIndex);
            UpdateEffects(isSelected);
            UpdateCallout();
        }

        #endregion Selectable

        #region Effects

        private void UpdateEffects(bool selected)
        {
            if (IsPrimaryTrigger)
            {
                // The outline shows while selected. The highlight sphere shows only on unselected
                // answers before submission and is hidden on all answers after it, when highlights
                // are enabled.
                OutlineEffectService.ToggleOutline(transform, selected);

                if (ChecklistItem.ShowHighlights)
                {
                    if (Checklist.IsQuestionSubmitted)
                    {
                        HighlightSphereEffectService.ToggleHighlight(gameObject, false);
                    }
                    else
                    {
                        HighlightSphereEffectService.ToggleHighlight(gameObject, !selected);
                    }
                }
            }
        }

        #endregion Effects

        #region Event Handlers

        private void OnChecklistItemCompletionStatusChanged(object sender, ChecklistItemCompletionStatusChangeEventArgs e)
        {
            UpdateState();
        }

        private void OnQuizSubmitted(object sender, EventArgs e)
        {
            UpdateState();
        }

        private void OnQuizRetryStarted(object sender, EventArgs e)
        {
            UpdateState();
        }

        private void OnQuizSubmissionResumed(object sender, EventArgs e)
        {
            UpdateState();
        }

        private void OnQuizTryAgainResumed(object sender, EventArgs e)
        {
            UpdateState();
        }

        private void OnChecklistItemResumed(object sender, EventArgs e)
        {
            UpdateState();
        }

        #endregion Event Handlers

        #region State and Callout

        private void UpdateState()
        {
            bool selected = ChecklistItem.IsOptionSelected(AnswerIndex);
            UpdateCallout();
            UpdateEffects(selected);
        }

        private void UpdateCallout()
        {
            // Nothing is styled without a callout or when the item hides callouts; the labels and
            // default colors are only prepared in OnEnable when a callout exists.
            if (Callout == null || !ChecklistItem.ShowCallouts)
            {
                return;
            }

            var newCalloutStyle = CalculateCalloutStyle();
            var styleDef = GetCalloutStyleDefinition(newCalloutStyle);

            SetCalloutStyle(styleDef);
        }

        private enum CalloutStyle
        {
            Default,
            DefaultRevealed,
            Alternate,
            AlternateRevealed,
            Selected,
            Correct,
            Incorrect
        }

        private struct CalloutStyleDefintion
        {
            public Color LineColor { get; }
            public Color TitleBackgroundColor { get; }
            public Color TitleTextColor { get; }
            public string Title { get; }

            public CalloutStyleDefintion(Color lineColor, Color titleBackgroundColor, Color titleTextColor, string title)
            {
                LineColor = lineColor;
                TitleBackgroundColor = titleBackgroundColor;
                TitleTextColor = titleTextColor;
                Title = title;
            }
        }

        /// <summary>
        /// Example: after a wrong submission with no attempts left, an unselected correct answer
        /// gets DefaultRevealed when RevealAnswers is on, showing its full label, and Default
        /// otherwise, so the answer stays hidden.
        /// </summary>
        private CalloutStyle CalculateCalloutStyle()
        {
            bool selected = ChecklistItem.IsOptionSelected(AnswerIndex);
            bool isAnswer = ChecklistItem.IsQuizOptionCorrect[AnswerIndex];
            bool remainingAttempts = Checklist.HasRemainingAttempts;
            bool multiSelect = ChecklistItem.ValueType == ChecklistItemType.MultiSelect3d;
            bool submitted = Checklist.IsQuestionSubmitted;
            bool submissionCorrect = Checklist.IsSubmissionCorrect;
            bool reveal = Checklist.RevealAnswers;

            // Default style.
            var style = CalloutStyle.Default;

            if (selected)
            {
                if (submitted)
                {
                    // Correct.
                    if (submissionCorrect)
                    {
                        style = CalloutStyle.Correct;
                    }
                    // Incorrect.
                    else
                    {
                        // With no attempts left, a correct answer in a multiselect is shown as correct.
                        if (isAnswer && !remainingAttempts)
                        {
                            // The submission as a whole was wrong, yet this selected option is a
                            // correct one; a single-option question still marks it Incorrect.
                            style = multiSelect ? CalloutStyle.Correct : CalloutStyle.Incorrect;
                        }
                        else
                        {
                            // While attempts remain, selected answers in a multiselect stay selected.
                            style = multiSelect && remainingAttempts ? CalloutStyle.Selected : CalloutStyle.Incorrect;
                        }
                    }
                }
                else
                {
                    style = CalloutStyle.Selected;
                }
            }
            else
            {
                if (submitted)
                {
                    // Correct.
                    if (submissionCorrect)
                    {
                        // After a correct submission, every unselected answer fades to the
                        // alternate style with its short label.
                        style = CalloutStyle.Alternate;
                    }
                    else
                    {
                        // Incorrect.
                        if (remainingAttempts)
                        {
                            // While retries remain, unselected answers fade but keep the short
                            // label, so no answer is revealed before the learner tries again.
                            style = CalloutStyle.Alternate;
                        }
                        else
                        {
                            if (isAnswer)
                            {
                                style = reveal ? CalloutStyle.DefaultRevealed : CalloutStyle.Default;
                            }
                            else
                            {
                                style = reveal ? CalloutStyle.AlternateRevealed : CalloutStyle.Default;
                            }
                        }
                    }
                }
                else
                {
                    style = CalloutStyle.Default;
                }
            }

            return style;
        }

        private CalloutStyleDefintion GetCalloutStyleDefinition(CalloutStyle style)
        {
            // Revealed, Correct and Incorrect styles show the full label with option text; the
            // other styles show only the answer label.
            switch (style)
            {
                case CalloutStyle.Default:
                    return new CalloutStyleDefintion(defaultLineColor, defaultTitleBackgroundColor, defaultTextColor, partialLabel);
                case CalloutStyle.DefaultRevealed:
                    return new CalloutStyleDefintion(defaultLineColor, defaultTitleBackgroundColor, defaultTextColor, fullLabel);
                case CalloutStyle.Alternate:
                    return new CalloutStyleDefintion(alternateLineColor, alternateTitleBackgroundColor, alternateTextColor, partialLabel);
                case CalloutStyle.AlternateRevealed:
                    return new CalloutStyleDefintion(alternateLineColor, alternateTitleBackgroundColor, alternateTextColor, fullLabel);
                case CalloutStyle.Selected:
                    // Selected uses the item's highlight color for both line and title background,
                    // matching the outline on the primary trigger.
                    return new CalloutStyleDefintion(
                        ChecklistItem.HighlightColorFor3D,
                        ChecklistItem.HighlightColorFor3D,
                        defaultTextColor,
                        partialLabel);
                case CalloutStyle.Correct:
                    return new CalloutStyleDefintion(correctCalloutColor, correctCalloutColor, Color.white, fullLabel);
                case CalloutStyle.Incorrect:
                    return new CalloutStyleDefintion(incorrectCalloutColor, incorrectCalloutColor, Color.white, fullLabel);
            }

             // Fallback identical to Default for any enum value without a case above.
             return new CalloutStyleDefintion(defaultLineColor, defaultTitleBackgroundColor, defaultTextColor, partialLabel);
        }

        private void SetCalloutStyle(CalloutStyleDefintion style)
        {
            Callout.Model.LineColor = style.LineColor;
            Callout.Model.TitleBackgroundColor = style.TitleBackgroundColor;
            Callout.Model.TitleTextColor = style.TitleTextColor;
            Callout.Model.Title = style.Title;

            // The description is emptied and made transparent so only the title remains, and the
            // width is then refit to the new title.
            Callout.Model.DescriptionBackgroundColor = Color.clear;
            Callout.Model.Description = "";

            Callout.RecalculateWidthToMatchText();
        }

        #endregion State and Callout
    }
}
