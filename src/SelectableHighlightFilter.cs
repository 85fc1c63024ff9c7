/*
 * Decides whether a selectable should skip its hover highlight. It does so while dragging, while
 * the left mouse button is held, and at any time after a touch has been seen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectableHighlightFilter
{
    private bool wasTouched;
    private bool isDragging;

    public bool ShouldFilter()
    {
        if (isDragging)
            return true;

        if (wasTouched)
            return true;

        if (Input.GetMouseButton(0))
            return true;

        return false;
    }

    public void OnPointerEvent(PointerEventData eventData)
    {
        isDragging = eventData.dragging;
        wasTouched |= IsTouch(eventData);
    }

    private static bool IsTouch(PointerEventData eventData)
    {
        // Unity gives mouse pointers negative ids and touches their non-negative finger ids.
        return eventData.pointerId >= 0;
    }
}
