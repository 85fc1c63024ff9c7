using UnityEngine;
using UnityEngine.UI;

namespace Scope.UI
{
    /// <summary>
    /// Callout panel that sizes its title and description to the text, follows its target, draws
    /// the pointer line and bullets, and faces the viewer when billboarded.
    /// </summary>
    public class CalloutView : BaseCalloutView
    {
        [SerializeField] private RectTransform TitleOffset;
        [SerializeField] private Text Title = null;
        [SerializeField] private Image TitlePanel = null;

        [SerializeField] private RectTransform DescriptionOffset;
        [SerializeField] private Text Description = null;
        [SerializeField] private Image Panel = null;

        [SerializeField] private LineRenderer Line = null;
        [SerializeField] private Transform BulletStart = null;
        [SerializeField] private Transform BulletEnd = null;

        private const int MAX_WIDTH = 260;

        private const int MIN_WIDTH = 10;

        private const float BULLET_SIZE = 3;
        private const float HALF_BULLET_SIZE = 1.5f;

        private static class WorldScaleValues
        {
            public static readonly float PixelsPerMeter = 400.0f;
            public static readonly float MetersPerPixel = 1.0f / PixelsPerMeter;
            public static readonly int FontQualityScaleFactor = 5;
            public static readonly float ScreenspaceToWorldspaceScaleFactor = 0.02f;

            public static readonly int BaseCanvasSize = 256;
            public static readonly int TitleFontSize = 35;
            public static readonly int DescriptionFontSize = 20;
            public static readonly int TitleFramePadding = 10;
            public static readonly int TwiceTitleFramePadding = TitleFramePadding * 2;
            public static readonly int ThriceTitleFramePadding = TitleFramePadding * 3;

            public static readonly int DescriptionTextPadding = TitleFramePadding;
            public static readonly int TwiceDescriptionTextPadding = TwiceTitleFramePadding;
            public static readonly int TitleTextPadding = 5;
            public static readonly int TwiceTitleTextPadding = TitleTextPadding * 2;
            public static readonly float TitleFrameHeight = BaseCanvasSize * 0.2f;

            public static readonly float ApproximateLineSpacingFactor = 1.2f;
        }
        private readonly TextGenerator textGenerator = new TextGenerator();

        // Due to differences in frame timings, a view may be enabled before values in its Model have been set.
        // This allows us to early out if we don't have valid field values.
        private bool initialized = false;

        // Initial values passed in from the inspector -- this allows copies
        // of this view to start as templates and be overridden
        // with more advanced text spacing and sizing rules
        private int defaultFontSizeTitle;
        private int defaultFontSizeDescription;
        private float defaultHeightTitlePanel;
        private float defaultOffsetTitlePanel;


        /// <summary>
        /// Captures the inspector's font sizes and title panel height and offset once, so every
        /// later resize starts from the same template values instead of from the last resize.
        /// </summary>
        private void Initialize()
        {
            if (initialized) { return; }

            defaultFontSizeTitle = Title.fontSize;
            defaultFontSizeDescription = Description.fontSize;
            defaultHeightTitlePanel = TitlePanel.rectTransform.sizeDelta.y;
            defaultOffsetTitlePanel = TitlePanel.rectTransform.anchoredPosition.y;

            initialized = true;
        }

        /// <summary>
        /// Order matters: content must be set before sizing measures it, and text substitution
        /// relayouts after the default sizing has run.
        /// </summary>
        protected override void UpdateAll()
        {
            Initialize();

            UpdateFonts();
            UpdateContent();
            UpdateColors();
            UpdateSizing();
            UpdateBulletVisibility();
            UpdateVisibility();
            if(Model.HasTextSubstitution)
            {
                // Substituted text can be wider than the authored width, so the world width is
                // grown to fit it.
                RelayoutForTextSubtitution();
            }
        }

        private void UpdateVisibility()
        {
            var visibility = Model.IsVisible();
            Line.gameObject.SetActive(visibility);
            RootOffset.gameObject.SetActive(visibility);

            var overallCollider = GetComponent<Collider>();
            if (overallCollider != null)
            {
                overallCollider.enabled = visibility;
            }
        }

        /// <summary>
        /// Resets the title and description fonts and the title panel to their template values
        /// before rescaling, so repeated updates do not compound.
        /// </summary>
        private void UpdateSizing()
        {
            // Reset title and description font sizes to defaults
            Title.fontSize = defaultFontSizeTitle;
            Description.fontSize = defaultFontSizeDescription;

            // Reset title panel anchors
            var titlePanelRectTransform = TitlePanel.rectTransform;
            titlePanelRectTransform.sizeDelta = new Vector2(titlePanelRectTransform.sizeDelta.x, defaultHeightTitlePanel);
            titlePanelRectTransform.anchoredPosition = new Vector2(titlePanelRectTransform.anchoredPosition.x, defaultOffsetTitlePanel);

            AdjustCalloutForScaleType();

            // Left shifts the panel half its width to the left of the anchor, Right to the right,
            // Center keeps it centred.
            int horizontalModifier = GetHorizontalModifier(Model.CalloutPanelDirection);

            // Shift position of root
            RootOffset.transform.localPosition = new Vector3((RootOffset.sizeDelta.x / 2) * horizontalModifier, 0);
        }

        private int GetHorizontalModifier(CalloutPanelDirection calloutPanelDirection)
        {
            switch (calloutPanelDirection)
            {
                case CalloutPanelDirection.Left: return -1;
                case CalloutPanelDirection.Right: return 1;
                case CalloutPanelDirection.Center: return 0;
                default: throw new System.NotImplementedException($"No implementation for {nameof(CalloutPanelDirection)} type {calloutPanelDirection}");
            }
        }

        private void RelayoutForTextSubtitution()
        {
            // Measure how wide we need our base canvas (default 256) to grow to accommodate the text given the restraints
            // of its natural pivot and the required padding around the text (only 'enough' space to contain widest possible text)
            // by taking the max of title and description, rather than solidifying padding by size at any one stage (which would break centering)
            float currentCanvasWidth = WorldScaleValues.BaseCanvasSize;
            var titleWidth = ComputeTitleWidth();

            // Grows only when the title plus padding on both sides exceeds the base 256; for
            // example a 300 wide title gives 300 + 20 = 320, an expansion factor of 1.25.
            if (titleWidth > currentCanvasWidth - WorldScaleValues.TwiceTitleFramePadding)
            {
                currentCanvasWidth = titleWidth + WorldScaleValues.TwiceTitleFramePadding;
            }

            var descriptionWidth = ComputeDescriptionWidth();
            if (descriptionWidth > currentCanvasWidth)
            {
                currentCanvasWidth = descriptionWidth + WorldScaleValues.TwiceTitleFramePadding;
            }

            // convert the natural canvas width to a factor of expansion over the base width
            // We'll perform the next part manually rather than using AdjustCalloutForScaleType()
            // because that method shrinks the canvas to fit its worldscale by matching every step one-for-one
            var canvasExpansionFactor = currentCanvasWidth / WorldScaleValues.BaseCanvasSize;
            // The expansion is applied to Model.Scale, not to the current world width, so running
            // this again does not compound the growth.
            var finalCanvasWidth = Model.Scale * canvasExpansionFactor;

            Model.WorldScaleInMeters = new Vector2(finalCanvasWidth, Model.WorldScaleInMeters.y);

            AdjustCalloutForScaleType();
        }

        public void RecalculateWidthToMatchText()
        {
            // Both widths include padding on each side and are converted by the text's local scale
            // before being turned into meters at 400 pixels per meter.
            var descriptionWidth = (Description.preferredWidth + WorldScaleValues.TwiceDescriptionTextPadding) * Description.transform.localScale.x;
            var titleWidth = (Title.preferredWidth + WorldScaleValues.TwiceTitleFramePadding + WorldScaleValues.TwiceTitleTextPadding) * Title.transform.localScale.x;

            float desiredCanvasWidth = descriptionWidth > titleWidth ? descriptionWidth : titleWidth;

            Model.WorldScaleInMeters = new Vector2(desiredCanvasWidth / WorldScaleValues.PixelsPerMeter, Model.WorldScaleInMeters.y);

            AdjustCalloutForScaleType();
        }

        /// <summary>
        /// Sizes the root, title and description for the model's scale type and then resizes the
        /// collider to match; unknown scale types throw.
        /// </summary>
        public void AdjustCalloutForScaleType()
        {
            switch (Model.ScaleType)
            {
                case CalloutPanelScaleType.ExactWorldScale:
                    ToggleDescription(!Model.Description.IsNullOrEmpty());
                    // For example a 0.5 m by 0.25 m callout renders at 200 by 100 pixels, and the
                    // transform scale of 1/400 brings it back to 0.5 m by 0.25 m in the world.
                    float renderSizeX = WorldScaleValues.PixelsPerMeter * Model.WorldScaleInMeters.x;
                    float renderSizeY = WorldScaleValues.PixelsPerMeter * Model.WorldScaleInMeters.y;

                    // Root image defines the bounds of the function area -- it occupies the entirety of the box, so we set it's pixel size
                    RootOffset.sizeDelta = new Vector2(renderSizeX, renderSizeY);
                    // Scale canvas back to normal scale
                    transform.localScale = new Vector3(
                        WorldScaleValues.MetersPerPixel,
                        WorldScaleValues.MetersPerPixel,
                        WorldScaleValues.MetersPerPixel
                    );

                    (int referenceWidth, int referenceHeight) = ComputeReferenceCanvasSize();

                    // Ratio of the requested pixel size to the smallest canvas that fits the text;
                    // padding and font sizes are multiplied by it so everything scales together.
                    float desiredScaleX = renderSizeX / referenceWidth;
                    float desiredScaleY = renderSizeY / referenceHeight;

                    float desiredDescriptionPaddingTop = WorldScaleValues.DescriptionTextPadding * desiredScaleX;
                    float desiredDescriptionPaddingBottom = WorldScaleValues.DescriptionTextPadding * desiredScaleY;

                    // Title panel drives lower boundary of text
                    // sizeDelta is delta between default and anchored positions -- we must offset by that amount to size properly
                    TitlePanel.rectTransform.pivot = new Vector2(0.5f, 1.0f);
                    TitlePanel.rectTransform.offsetMin = new Vector2(desiredDescriptionPaddingTop, -(desiredDescriptionPaddingBottom + WorldScaleValues.TitleFrameHeight * desiredScaleY));
                    TitlePanel.rectTransform.offsetMax = new Vector2(-desiredDescriptionPaddingTop, -desiredDescriptionPaddingBottom);

                    // Title
                    Title.horizontalOverflow = HorizontalWrapMode.Overflow;
                    Title.verticalOverflow = VerticalWrapMode.Overflow;
                    // Font size is rendered five times larger for sharper glyphs; for example a
                    // scale of 1 gives a title size of 35 × 5 = 175.
                    Title.fontSize = (int)(WorldScaleValues.TitleFontSize * WorldScaleValues.FontQualityScaleFactor * desiredScaleY);
                    Title.alignment = TextAnchor.LowerLeft;

                    // Description centers the rest of the canvas
                    Description.rectTransform.anchorMax = Vector2.one;
                    Description.rectTransform.anchorMin = Vector2.zero;
                    Description.rectTransform.pivot = new Vector2(0.0f, 0.0f);

                    Title.rectTransform.anchorMax = Vector2.one;
                    Title.rectTransform.anchorMin = Vector2.zero;
                    Title.rectTransform.pivot = new Vector2(0.0f, 0.0f);

                    // Older layout versions keep their original description padding so previously
                    // authored callouts do not shift.
                    if (Model.LayoutVersion >= CalloutViewModel.CURRENT_LAYOUT_VERSION)
                    {
                        Description.rectTransform.offsetMin = new Vector2(desiredDescriptionPaddingTop, desiredDescriptionPaddingBottom);
                        var desiredTitlePadding = WorldScaleValues.TitleTextPadding * desiredScaleX;
                        Title.rectTransform.offsetMin = new Vector2(desiredTitlePadding, Title.rectTransform.offsetMin.y);

                        DescriptionOffset.offsetMin = Vector2.zero;
                        TitleOffset.offsetMin = new Vector2(0.0f, TitleOffset.offsetMin.y);
                    }
                    else
                    {
                        Description.rectTransform.offsetMin = new Vector2(desiredDescriptionPaddingTop, 0);
                    }

                    // The description fills the height left under the title panel.
                    Description.rectTransform.offsetMax = new Vector2(-desiredDescriptionPaddingTop, renderSizeY - TitlePanel.rectTransform.sizeDelta.y);

                    Description.horizontalOverflow = HorizontalWrapMode.Overflow;
                    Description.verticalOverflow = VerticalWrapMode.Overflow;
                    Description.fontSize = (int)(WorldScaleValues.DescriptionFontSize * WorldScaleValues.FontQualityScaleFactor * desiredScaleY);
                    Description.alignment = TextAnchor.LowerLeft;
                    break;
                case CalloutPanelScaleType.RelativeEstimate:
                    var titlePanel = TitlePanel.rectTransform;

                    float descriptionLocalScaleX = Description.transform.localScale.x;
                    float titleLocalScaleX = Title.transform.localScale.x;

                    int estimatedVerticalPadding = 6;
                    int estimatedPaddingBetween = 2;

                    // Measured against the 260 pixel maximum, divided by local scale so the limit
                    // applies after scaling.
                    var sizeForTitle = new Vector2(MAX_WIDTH / titleLocalScaleX, titlePanel.rect.size.y);
                    var titleGenSettings = Title.GetGenerationSettings(sizeForTitle);

                    var sizeForDescription = new Vector2(MAX_WIDTH / descriptionLocalScaleX, Description.rectTransform.rect.size.y); ;
                    var descriptionGenSettings = Description.GetGenerationSettings(sizeForDescription);

                    float descriptionGeneratorHeight = 0;
                    if (!Model.Description.IsNullOrEmpty())
                    {
                        ToggleDescription(true);
                        descriptionGeneratorHeight = textGenerator.GetPreferredHeight(Model.Description, descriptionGenSettings)
                            * descriptionLocalScaleX + estimatedPaddingBetween;
                    }
                    else
                    {
                        ToggleDescription(false);
                    }

                    float titleGeneratorWidth = textGenerator.GetPreferredWidth(Model.Title, titleGenSettings) * titleLocalScaleX;
                    float descriptionGeneratorWidth = textGenerator.GetPreferredWidth(Model.Description, descriptionGenSettings);
                    descriptionGeneratorWidth *= descriptionLocalScaleX;

                    // Set Width
                    float width = Mathf.Clamp(Mathf.Max(titleGeneratorWidth, descriptionGeneratorWidth) + estimatedVerticalPadding, MIN_WIDTH, MAX_WIDTH);

                    // Set Height
                    float height = -titlePanel.anchoredPosition.y * 2;
                    RootOffset.sizeDelta = new Vector2(width, height + descriptionGeneratorHeight);

                    transform.localScale = Vector3.one * (Model.Scale * WorldScaleValues.ScreenspaceToWorldspaceScaleFactor);
                    break;
                default:
                    throw new System.NotImplementedException($"No implementation for {nameof(CalloutPanelScaleType)} type {Model.ScaleType}");
            }
            ResizeCollider();
        }

        private float ComputeTitleWidth()
        {
            // The shared generator is invalidated so a previous measurement is not reused for new
            // text or settings.
            textGenerator.Invalidate();
            var settings = CreateTextGenerationSettings(Model.TitleFont, WorldScaleValues.TitleFontSize);
            var titleWidth = textGenerator.GetPreferredWidth(Model.Title, settings);

            return titleWidth;
        }

        private float ComputeDescriptionWidth()
        {
            // No description contributes zero width.
            if (Model.Description.IsNullOrEmpty())
            {
                return 0;
            }

            textGenerator.Invalidate();
            var settings = CreateTextGenerationSettings(Model.DescriptionFont, WorldScaleValues.DescriptionFontSize);
            var descriptionWidth = textGenerator.GetPreferredWidth(Model.Description, settings);

            return descriptionWidth;
        }

        // This size serves as a pivot around which we transform the canvas in its smallest possible proportion -- every attribute changes proportionally from here
        private (int, int) ComputeReferenceCanvasSize()
        {
            // Starts at the 256 base and only widens for text; height adds an estimated 20 × 1.2 =
            // 24 per description line, counted by newlines, so wrapped lines are not counted.
            float currentCanvasWidth = WorldScaleValues.BaseCanvasSize;

            float currentCanvasHeight;
            float desiredPadding;
            float desiredExtraPadding;

            if (Model.LayoutVersion >= CalloutViewModel.CURRENT_LAYOUT_VERSION)
            {
                // Current layouts reserve a third frame padding in height and extra title text
                // padding in width.
                currentCanvasHeight = WorldScaleValues.TitleFrameHeight + WorldScaleValues.ThriceTitleFramePadding;
                desiredPadding = WorldScaleValues.TwiceTitleFramePadding + WorldScaleValues.TwiceTitleTextPadding;

                // extra padding is for title positioning and canvas offset calc in later height calcuation
                desiredExtraPadding = WorldScaleValues.TwiceTitleFramePadding;
            }
            else
            {
                currentCanvasHeight = WorldScaleValues.TitleFrameHeight + WorldScaleValues.TwiceTitleFramePadding;
                desiredPadding = WorldScaleValues.TwiceTitleFramePadding;
                desiredExtraPadding = WorldScaleValues.TwiceTitleFramePadding;
            }

            float titleWidth = ComputeTitleWidth();

            if (titleWidth > currentCanvasWidth - desiredPadding)
            {
                currentCanvasWidth = titleWidth + desiredPadding;
            }

            if (Model.Description.IsNullOrEmpty() == false)
            {
                float descriptionWidth = ComputeDescriptionWidth();
                if (descriptionWidth > currentCanvasWidth - desiredExtraPadding)
                {
                    currentCanvasWidth = descriptionWidth + desiredExtraPadding;
                }

                var descriptionLines = Model.Description.Split('\n');
                var totalHeight = descriptionLines.Length * WorldScaleValues.DescriptionFontSize * WorldScaleValues.ApproximateLineSpacingFactor;
                currentCanvasHeight += totalHeight;
            }

            return (Mathf.CeilToInt(currentCanvasWidth), Mathf.CeilToInt(currentCanvasHeight));
        }

        #region UI Update
        public void UpdateFonts()
        {
            Title.font = Model.TitleFont;
            Description.font = Model.DescriptionFont;
        }

        private void UpdateContent()
        {
            gameObject.name = "Callout - " + Model.Title;
            Title.text = Model.Title;
            Description.text = Model.Description;
        }

        private void UpdateColors()
        {
            Title.color = Model.TitleTextColor;
            TitlePanel.color = Model.TitleBackgroundColor;
            Description.color = Model.DescriptionTextColor;
            Panel.color = Model.DescriptionBackgroundColor;
            Line.startColor = Model.LineColor;
            Line.endColor = Model.LineColor;

            MeshRenderer startBullet = BulletStart.GetComponent<MeshRenderer>();
            MeshRenderer endBullet = BulletEnd.GetComponent<MeshRenderer>();
            MaterialPropertyBlock props = new MaterialPropertyBlock();
            props.SetColor("_Color", Model.LineColor);
            startBullet.SetPropertyBlock(props);
            endBullet.SetPropertyBlock(props);
        }

        private void UpdateBulletVisibility()
        {
            BulletStart.gameObject.SetActive(Model.ShowBullets);
            BulletEnd.gameObject.SetActive(Model.ShowBullets);
        }

        private void ToggleDescription(bool toggle)
        {
            // Hides the description's parent container, so the description panel disappears with
            // its text.
            Description.transform.parent.gameObject.SetActive(toggle);
        }
        #endregion

        private void Update()
        {
            // A callout with no model or target is destroyed rather than left floating.
            if (Model == null || Model.Target == null)
            {
                Debug.LogError($"[Orphaned Callout Detected -- No Target Supplied] Destroying {this.gameObject}");
                Destroy(this.gameObject);
                return;
            }

            UpdateVisibility();
            FollowTarget();
        }

        private void LateUpdate()
        {
            if (Model.Billboard)
            {
                var cam = ScopeSDK.ARPlatform.Camera.transform;
                // Looks from the camera towards the panel, keeping its front to the viewer;
                // non-billboard callouts stay world-aligned.
                transform.rotation = Quaternion.LookRotation(transform.position - cam.position, cam.up);
                return;
            }

            transform.rotation = Quaternion.identity;
        }

        private void FollowTarget()
        {
            var target = Model.Target;

            // When parented to the target, the offset alone is used as the local position.
            if (transform.parent == target)
            {
                transform.localPosition = Model.Offset;
            }
            else
            {
                var localSpace = transform.parent.InverseTransformPoint(target.position);
                transform.localPosition = localSpace + Model.Offset;
            }

            // update line
            Line.useWorldSpace = true;

            // Because line renderer can only adjust yit's width in absolute screen space, 
            // we must manually adjust it's width based on its location in the scene to keep it
            // a constant size relative to the rest of the callout. This creates a custom lossy scale
            // that not only adjusts for the callout's resizing based on text width, but also it's placement
            // relative to the viewer
            float lineFactor = Line.transform.lossyScale.x;
            Line.startWidth = lineFactor;
            Line.endWidth = lineFactor;
            BulletStart.localScale = Vector3.one * BULLET_SIZE; ;
            BulletEnd.localScale = Vector3.one * BULLET_SIZE;

            // Callout panel can turn into any corner of the screen on X orientation, but top/bottom are fixed.
            // We must compute the position of the ytop corners base on where the line positions its source offset
            // to ensure the corners are in the same world space as the end of the line
            float cornerOffset = ComputeCornerOffset(lineFactor);

            Vector3 sourcePosition = transform.position + new Vector3(0, cornerOffset);
            Vector3 destinationPosition = target.position + Model.LineEndpointOffset;
            Line.SetPosition(0, sourcePosition);
            Line.SetPosition(1, destinationPosition);

            BulletStart.position = sourcePosition;
            BulletEnd.position = destinationPosition;
        }

        private float ComputeCornerOffset(float lineFactor)
        {
            // Centred panels start the line at the panel's centre; otherwise it starts at the
            // title's height, less half a bullet.
            if (Model.CalloutPanelDirection == CalloutPanelDirection.Center)
            {
                return 0;
            }

            return (RootOffset.sizeDelta.y / 2 - TitlePanel.rectTransform.sizeDelta.y / 2 - HALF_BULLET_SIZE) * lineFactor;
        }

        private static TextGenerationSettings CreateTextGenerationSettings(Font font, int fontSize)
        {
            // Similar to the UI text generation settings class https://docs.unity3d.com/ScriptReference/TextGenerationSettings.html
            // Only a couple of settings are variable, but the rest are necessary to produce accurate text size measurements
            var settings = new TextGenerationSettings
            {
                verticalOverflow = VerticalWrapMode.Overflow,
                horizontalOverflow = HorizontalWrapMode.Overflow,
                generationExtents = new Vector2(9999, 9999),
                resizeTextMaxSize = 9999,
                resizeTextMinSize = 9999,
                updateBounds = true,
                generateOutOfBounds = true,
                resizeTextForBestFit = false,
                textAnchor = TextAnchor.LowerLeft,
                scaleFactor = 1.0f,
                alignByGeometry = false,
                pivot = Vector2.zero,
                lineSpacing = 1.0f,
                richText = true,

                font = font,
                fontSize = fontSize,
                fontStyle = FontStyle.Normal,
            };

            return settings;
        }
    }
}
