/*
 * Builds a TextMeshPro object from Text3D data and places it under the transform of the data's
 * GLTF node, keeping it positioned according to one of nine anchors. Build sets the text and
 * style, sizes the rect to the text's preferred size, takes alignment and pivot from the anchor
 * table, and then shifts the glyphs using margins measured from the bounds of the visible
 * characters. A Text3DVariableSubscriber on the object calls RecomputeLayout whenever resolved
 * text replaces the template. RecomputeLayout recovers the anchor from the current alignment and
 * pivot, measures again and asks TextJiggler to refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Scope.BundleLoader
{
	public class Text3DBuilder : IText3DBuilder
	{
		public Text3DBuilder(IGLTFSceneImportContext context, IFontLoader fontLoader, Scope.Core.IUIVariables uiVariables)
		{
			this.context = context ?? throw new ArgumentNullException("context");
			this.fontLoader = fontLoader ?? throw new ArgumentNullException("fontLoader");
			this.uiVariables = uiVariables ?? throw new ArgumentNullException("uiVariables");
		}

		public TextMeshPro Build(IText3DData data)
		{
			// Null, empty or whitespace-only text produces no object, so callers get null and must
			// handle it.
			if (string.IsNullOrWhiteSpace(data.Text))
			{
				return null;
			}

			// Trim the text of any leading or trailing newlines as they are
			// used to skip the first GLTF node
			var text = data.Text.TrimStart(new char[] { '\r', '\n' }).TrimEnd(new char[] { '\r', '\n' });
			var parent = context.GetTransformForIndex(data.NodeIndex);

			var font = fontLoader.LoadRobotoRegularSDF3D();

			var go = new GameObject("Text3D", typeof(RectTransform));
			var textMesh = go.AddComponent<TextMeshPro>();
			go.AddComponent<TextJiggler>();
			var rt = textMesh.rectTransform;

			textMesh.text = text;
			textMesh.font = font;
			textMesh.fontSize = CREATE_2_FONT_SIZE;
			textMesh.lineSpacing = LINE_SPACING;
			textMesh.enableWordWrapping = false;
			textMesh.richText = false;

			textMesh.faceColor = data.Color;
			textMesh.transform.position = Vector3.zero;
			textMesh.transform.rotation = Quaternion.AngleAxis(180f, Vector3.up);
			// Word wrapping is off, so the preferred width is the width of the longest line and
			// the rect fits the text tightly.
			rt.sizeDelta = new Vector2(
				textMesh.preferredWidth,
				textMesh.preferredHeight
			);

			// For an anchor missing from the table, TextMeshPro's default alignment and pivot
			// remain, and ComputeMargin logs the same anchor again through its default case.
			if (anchorToAlignmentAndPivot.TryGetValue(data.Anchor, out var anchorStrategies))
			{
				(
					textMesh.alignment,
					rt.pivot
				) = anchorStrategies;
			}
			else
			{
				Debug.LogError($"[{nameof(Text3DBuilder)}] Invalid anchor position: {data.Anchor}");
			}

			ComputeMargin(textMesh, data.Anchor);
			ScopeAsset.FindOrCreate<Create2ScopeAsset>(textMesh.gameObject, false, true, false);

			// Add the component which will re-evaluate the variable on a change
			var subscriber = textMesh.gameObject.AddComponent<Text3DVariableSubscriber>();
			// The subscriber takes the current text as its template, so this has to run after
			// textMesh.text is set.
			subscriber.SubscribeToVariables(uiVariables);

			// worldPositionStays is false, so the zero position and the 180 degree turn about Y
			// set earlier become local values relative to the node.
			go.transform.SetParent(parent, false);

			return textMesh;
		}

		/// <summary>
		/// Recompute the layout of the TextMeshPro text after its contents (text) has changed.
		/// </summary>
		/// <param name="tm"></param>
		public static void RecomputeLayout(TextMeshPro tm)
		{
			tm.rectTransform.sizeDelta = new Vector2(
				tm.preferredWidth,
				tm.preferredHeight
			);

			// The anchor is not stored on the object, so it is recovered from the alignment and
			// pivot that Build applied.
			var anchor = ComputeAnchor(tm);

			// The margin is cleared before the mesh is rebuilt, so the measured character
			// positions do not include the previous shift.
			tm.margin = Vector4.zero;

			tm.ForceMeshUpdate();
			ComputeMargin(tm, anchor);

			var jiggler = tm.GetComponent<TextJiggler>();
			if (jiggler != null)
			{
				jiggler.TriggerJiggle();
			}
		}

		/// <summary>
		/// Only the left margin moves text horizontally, and the right margin stays zero. Left
		/// anchors subtract the leftmost glyph x. Right anchors subtract the rightmost x. Center
		/// anchors subtract the midpoint. Lower anchors set the bottom margin from the lowest glyph
		/// bottom. Upper anchors set the top margin from the highest glyph top. Middle anchors
		/// leave vertical margins at zero. For example, with LowerLeft, a leftmost x of 0.05 gives
		/// left = -0.05 - 0.011 = -0.061.
		/// </summary>
		private static void ComputeMargin(TextMeshPro tm, Text3DAnchor anchor)
		{
			var textInfo = tm.GetTextInfo(tm.text);

			// Negative margins move the text to the right/up, so subtracting the
			// vector moves the text left/down.
			float top = 0f;
			float bottom = 0f;
			float left = 0f;
			switch (anchor)
			{
				case Text3DAnchor.LowerLeft:
					left = -LeftmostCharacterPosition(textInfo) - VERTEX_OFFSET_X;
					bottom = -DistanceFromDescentLine(textInfo);
					break;

				case Text3DAnchor.LowerCenter:
					left = -MidpointHorizontalCharacterPosition(textInfo);
					bottom = -DistanceFromDescentLine(textInfo);
					break;

				case Text3DAnchor.LowerRight:
					left = -RightmostCharacterPosition(textInfo) + VERTEX_OFFSET_X;
					bottom = -DistanceFromDescentLine(textInfo);
					break;

				case Text3DAnchor.MiddleLeft:
					left = -LeftmostCharacterPosition(textInfo) - VERTEX_OFFSET_X;
					break;

				case Text3DAnchor.MiddleCenter:
					left = -MidpointHorizontalCharacterPosition(textInfo);
					break;

				case Text3DAnchor.MiddleRight:
					left = -RightmostCharacterPosition(textInfo) + VERTEX_OFFSET_X;
					break;

				case Text3DAnchor.UpperLeft:
					left = -LeftmostCharacterPosition(textInfo) - VERTEX_OFFSET_X;
					top = -DistanceFromAscentLine(textInfo);
					break;

				case Text3DAnchor.UpperCenter:
					left = -MidpointHorizontalCharacterPosition(textInfo);
					top = -DistanceFromAscentLine(textInfo);
					break;

				case Text3DAnchor.UpperRight:
					left = -RightmostCharacterPosition(textInfo) + VERTEX_OFFSET_X;
					top = -DistanceFromAscentLine(textInfo);
					break;

				default:
					Debug.LogError($"[{nameof(Text3DBuilder)}] Invalid anchor position: {anchor}");
					break;
			}

			// TextMeshPro orders the margin vector as left, top, right, bottom.
			tm.margin = new Vector4(left, top, 0f, bottom);
		}

		/// <summary>
		/// Infer the anchor used to initialize the text mesh. Required for recomputing
		/// margins after the text has changed.
		/// </summary>
		/// <param name="tm"></param>
		/// <returns></returns>
		private static Text3DAnchor ComputeAnchor(TextMeshPro tm)
		{
			// Find the reflexive entries in the anchor dictionaries
			foreach (var kvp in anchorToAlignmentAndPivot)
			{
				// The three anchors in a row share one alignment and differ only by pivot, so each
				// pair is unique and one match at most exists. For example, BottomLeft with pivot
				// (0.5, 0) gives LowerCenter. If the pivot or alignment was changed elsewhere,
				// UpperLeft is returned after the error is logged.
				if (kvp.Value.Item1 == tm.alignment && kvp.Value.Item2 == tm.rectTransform.pivot)
				{
					return kvp.Key;
				}
			}

			Debug.LogError($"Could not infer Text3D anchor for TextMesh with text: {tm.text}");
			return Text3DAnchor.UpperLeft;
		}

		private static float DistanceFromDescentLine(TMP_TextInfo textInfo)
		{
			// Only the first characterCount entries hold current glyphs, because the array can be
			// longer than the text. Invisible characters such as spaces are skipped, and 0 is used
			// when no visible character exists.
			return textInfo.characterInfo
				.Take(textInfo.characterCount)
				.Where(c => c.isVisible)
				.Select(c => c.bottomLeft.y)
				.DefaultIfEmpty(0f)
				.Min();
		}

		private static float DistanceFromAscentLine(TMP_TextInfo textInfo)
		{
			// The result is the negated highest glyph top, so the top margin becomes that top
			// value. A top at y = -0.02 gives a top margin of -0.02.
			return -textInfo.characterInfo
				.Take(textInfo.characterCount)
				.Where(c => c.isVisible)
				.Select(c => c.topLeft.y)
				.DefaultIfEmpty(0f)
				.Max();
		}

		private static float LeftmostCharacterPosition(TMP_TextInfo textInfo)
		{
			var characterInfo = textInfo.characterInfo;
			// Empty text returns 0 here. DefaultIfEmpty below covers text that has characters but
			// none visible.
			if (textInfo.characterCount == 0)
			{
				return 0f;
			}

			return characterInfo
				.Take(textInfo.characterCount)
				.Where(c => c.isVisible)
				.Select(c => c.bottomLeft.x)
				.DefaultIfEmpty(0f)
				.Min();
		}

		private static float RightmostCharacterPosition(TMP_TextInfo textInfo)
		{
			var characterInfo = textInfo.characterInfo;
			if (textInfo.characterCount == 0)
			{
				return 0f;
			}

			return characterInfo
				.Take(textInfo.characterCount)
				.Where(c => c.isVisible)
				.Select(c => c.bottomRight.x)
				.DefaultIfEmpty(0f)
				.Max();
		}

		private static float MidpointHorizontalCharacterPosition(TMP_TextInfo textInfo)
		{
			var left = LeftmostCharacterPosition(textInfo);
			var right = RightmostCharacterPosition(textInfo);

			// With a leftmost x of 0.1 and a rightmost x of 0.9, the midpoint is 0.5, and the
			// center anchors set the left margin to -0.5.
			return (left + right) / 2;
		}

		private readonly IGLTFSceneImportContext context;
		private readonly IFontLoader fontLoader;
		private readonly Scope.Core.IUIVariables uiVariables;

		private const float CREATE_2_FONT_SIZE = 3.5f; // Looks good
		private const float LINE_SPACING = 20f; // As a percentage of the font spacing

		private const float LEFT_PIVOT = 0f;
		private const float RIGHT_PIVOT = 1f;
		private const float MIDDLE_PIVOT = 0.5f;

		private const float TOP_PIVOT = 1f;
		private const float BOTTOM_PIVOT = 0f;

		/// <summary>
		/// This value is subtracted for left anchors and added for right anchors, pushing the
		/// margin outward by the same amount on either side.
		/// </summary>
		private const float VERTEX_OFFSET_X = 0.011f;

		// TMP_Text alignment uses vertex info, which is broken
		// See: https://forum.unity.com/threads/textmesh-pros-broken-text-alignment.566473/
		private static Dictionary<Text3DAnchor, (TextAlignmentOptions, Vector2)> anchorToAlignmentAndPivot
			= new Dictionary<Text3DAnchor, (TextAlignmentOptions, Vector2)>()
		{
			{
				// Horizontal alignment is always left in this table. Horizontal placement comes
				// from the pivot plus the computed margin, while the vertical alignment changes by
				// row.
				Text3DAnchor.LowerLeft,
				(
					TextAlignmentOptions.BottomLeft,
					new Vector2(LEFT_PIVOT, BOTTOM_PIVOT)
				)
			},
			{
				Text3DAnchor.LowerCenter,
				(
					TextAlignmentOptions.BottomLeft,
					new Vector2(MIDDLE_PIVOT, BOTTOM_PIVOT)
				)
			},
			{
				Text3DAnchor.LowerRight,
				(
					TextAlignmentOptions.BottomLeft,
					new Vector2(RIGHT_PIVOT, BOTTOM_PIVOT)
				)
			},
			{
				Text3DAnchor.MiddleLeft,
				(
					TextAlignmentOptions.MidlineLeft,
					new Vector2(LEFT_PIVOT, MIDDLE_PIVOT)
				)
			},
			{
				Text3DAnchor.MiddleCenter,
				(
					TextAlignmentOptions.MidlineLeft,
					new Vector2(MIDDLE_PIVOT, MIDDLE_PIVOT)
				)
			},
			{
				Text3DAnchor.MiddleRight,
				(
					TextAlignmentOptions.MidlineLeft,
					new Vector2(RIGHT_PIVOT, MIDDLE_PIVOT)
				)
			},
			{
				Text3DAnchor.UpperLeft,
				(
					TextAlignmentOptions.TopLeft,
					new Vector2(LEFT_PIVOT, TOP_PIVOT)
				)
			},
			{
				Text3DAnchor.UpperCenter,
				(
					TextAlignmentOptions.TopLeft,
					new Vector2(MIDDLE_PIVOT, TOP_PIVOT)
				)
			},
			{
				Text3DAnchor.UpperRight,
				(
					TextAlignmentOptions.TopLeft,
					new Vector2(RIGHT_PIVOT, TOP_PIVOT)
				)
			}
		};
	}
}
