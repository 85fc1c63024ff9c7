/*
 * TextMeshPro input field that suppresses the hover highlight for touch and drag input. It can
 * require a full press and release on itself before reacting, and it forwards drag events to one
 * outside handler of each kind. Every pointer event first updates the highlight filter.
 * DoStateTransition then uses the filter's state to decide whether Highlighted is shown as Normal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scope.RemoteAR.UI
{
    public class TMPTouchScreenAwareInputField : TMP_InputField
    {
        private readonly SelectableHighlightFilter highlightFilter = new SelectableHighlightFilter();
        private IDragHandler dragHandler;
        private IBeginDragHandler beginDragHandler;
        private IEndDragHandler endDragHandler;
        private bool receivedPointerDown;

        /// <summary>
        /// When true, a press is not passed to the base field. A release is passed only if this
        /// field received a press since the last release, so a press that starts elsewhere and ends
        /// here is ignored.
        /// </summary>
        public bool RequirePointerUpAndDownForSelection { get; set; }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            state = FilterSelectionState(state);

            base.DoStateTransition(state, instant);
        }

        private SelectionState FilterSelectionState(SelectionState state)
        {
            if (state == SelectionState.Highlighted && highlightFilter.ShouldFilter())
                return SelectionState.Normal;

            return state;
        }

        /// <summary>
        /// Changes the input type at runtime and forces the label to update so the displayed text
        /// reflects the change.
        /// </summary>
        public void UpdateFieldType(InputType inputType)
        {
            this.inputType = inputType;
            ForceLabelUpdate();
        }

        /// <summary>
        /// Each register call replaces the one stored handler, and passing null stops forwarding.
        /// </summary>
        public void RegisterDragHandler(IDragHandler dragHandler)
        {
            this.dragHandler = dragHandler;
        }

        public void RegisterBeginDragHandler(IBeginDragHandler beginDragHandler)
        {
            this.beginDragHandler = beginDragHandler;
        }

        public void RegisterEndDragHandler(IEndDragHandler endDragHandler)
        {
            this.endDragHandler = endDragHandler;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            highlightFilter.OnPointerEvent(eventData);

            if (!RequirePointerUpAndDownForSelection)
            {
                base.OnPointerDown(eventData);
            }

            receivedPointerDown = true;
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            highlightFilter.OnPointerEvent(eventData);

            if (!RequirePointerUpAndDownForSelection || receivedPointerDown)
            {
                base.OnPointerUp(eventData);
            }

            // Reset on every release, so each selection needs a fresh press on this field.
            receivedPointerDown = false;
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            highlightFilter.OnPointerEvent(eventData);
            base.OnPointerEnter(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            highlightFilter.OnPointerEvent(eventData);
            base.OnPointerExit(eventData);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            highlightFilter.OnPointerEvent(eventData);
            // The outside handler runs before the field's own drag handling.
            beginDragHandler?.OnBeginDrag(eventData);
            base.OnBeginDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            highlightFilter.OnPointerEvent(eventData);
            dragHandler?.OnDrag(eventData);
            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            highlightFilter.OnPointerEvent(eventData);
            endDragHandler?.OnEndDrag(eventData);
            base.OnEndDrag(eventData);
        }
    }
}
