// Stand-in for the engine's UI package: graphics, selectables, buttons, layout and canvas components.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A drawable UI element with a colour and material; drawing itself is not done.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>
        /// Declares UI components that mostly only hold their settings. Selectable has the real
        /// behaviour: it turns pointer and selection events into a visual state and, under colour
        /// tint, recolours its target graphic. Text measures its preferred width through
        /// TextGenerator.
        /// </summary>
        [SerializeField] private Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get; set; }
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    /// <summary>A UI label; its preferred size is measured with the shared text metrics.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool supportRichText { get; set; } = true;
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;

        public virtual float preferredWidth => new TextGenerator().GetPreferredWidth(text, GetGenerationSettings(Vector2.zero));

        /// <summary>
        /// The scale factor is fixed at 1 here, unlike Unity, which passes the canvas's pixels per
        /// unit.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            generationExtents = extents, font = font, fontSize = fontSize, fontStyle = fontStyle, lineSpacing = lineSpacing,
            richText = supportRichText, textAnchor = alignment, alignByGeometry = alignByGeometry, color = color,
            horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow, resizeTextForBestFit = resizeTextForBestFit,
            resizeTextMinSize = resizeTextMinSize, resizeTextMaxSize = resizeTextMaxSize, scaleFactor = 1f,
            pivot = rectTransform ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
        };
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f,
        };
    }

    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    /// <summary>
    /// A UI element that reacts to the pointer: it tracks hover, press and selection and moves
    /// between visual states (Normal, Highlighted, Pressed, Selected, Disabled).
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        private bool interactable_ = true, pointerInside, pointerDown, hasSelection;

        public bool interactable
        {
            get => interactable_;
            // Turning interactable off only clears the local selection flag, unlike Unity, which
            // also deselects this object in the event system.
            set { if (interactable_ == value) return; interactable_ = value; if (!value && hasSelection) hasSelection = false; EvaluateAndTransition(true); }
        }

        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic { get; set; }
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (pointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (pointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        public virtual bool IsInteractable()
        {
            if (!interactable_) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group && group.enabled)
                {
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) break;
                }
            }
            return true;
        }

        protected override void OnEnable() => EvaluateAndTransition(true);

        /// <summary>
        /// Only the flags are cleared here, so the target graphic keeps its last tint, unlike
        /// Unity, which also resets the tint on disable.
        /// </summary>
        protected override void OnDisable() { pointerInside = pointerDown = hasSelection = false; }

        private void EvaluateAndTransition(bool instant) => DoStateTransition(currentSelectionState, instant);

        /// <summary>Shows a visual state: with a colour tint, the target graphic takes the state's colour.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            // Sets the colour at once, ignoring instant and fadeDuration, and does nothing for
            // SpriteSwap or Animation, unlike Unity, which cross-fades the colour, swaps sprites
            // or fires animator triggers.
            if (transition != Transition.ColorTint || !targetGraphic) return;
            var block = colors;
            Color tint = state switch
            {
                SelectionState.Highlighted => block.highlightedColor,
                SelectionState.Pressed => block.pressedColor,
                SelectionState.Selected => block.selectedColor,
                SelectionState.Disabled => block.disabledColor,
                _ => block.normalColor,
            };
            targetGraphic.color = tint * block.colorMultiplier;
        }

        public virtual void Select()
        {
            // Without an event system this marks itself selected directly, unlike Unity, which
            // then does nothing.
            if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
            else OnSelect(null);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            // Selects even when the navigation mode is None, unlike Unity, which skips selection
            // in that case.
            if (IsInteractable()) Select();
            pointerDown = true;
            EvaluateAndTransition(false);
        }

        public virtual void OnPointerUp(PointerEventData eventData) { pointerDown = false; EvaluateAndTransition(false); }
        public virtual void OnPointerEnter(PointerEventData eventData) { pointerInside = true; EvaluateAndTransition(false); }
        public virtual void OnPointerExit(PointerEventData eventData) { pointerInside = false; EvaluateAndTransition(false); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; EvaluateAndTransition(false); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; EvaluateAndTransition(false); }
    }

    /// <summary>A clickable button: a click (or submit) on an active, interactable button invokes onClick.</summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Scrollbar : Selectable
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
        public float flexibleHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None = 0, WidthControlsHeight = 1, HeightControlsWidth = 2, FitInParent = 3, EnvelopeParent = 4 }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;
    }

    public class GraphicRaycaster : UIBehaviour
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
    }

    public class Mask : UIBehaviour
    {
    }
}
