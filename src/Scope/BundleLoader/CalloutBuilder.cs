/*
 * Turns deserialized callout data into a callout view attached to a glTF scene. The constructor
 * loads the "Callout" prefab from Resources once and throws if it is absent. Build resolves the
 * node's transform, replaces "#ObjectName" in the title and description with that node's name, and
 * fills a CalloutViewModel. It then instantiates the prefab, parents it under the node's glTF
 * scene root and records it in the callout lookup by node index.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Scope.UI;
using UnityGLTF;
using Scope.Core;

namespace Scope.BundleLoader
{
	public class CalloutBuilder : ICalloutBuilder
	{
		private readonly IGLTFSceneImportContext context;
		private readonly ICalloutLookup lookup;
		private readonly IFontLoader fontLoader;
		private readonly IUIVariables uiVariables;
		private readonly GameObject calloutResource;
		private readonly Regex matchPattern;

		public CalloutBuilder(IGLTFSceneImportContext context, ICalloutLookup lookup, IFontLoader fontLoader, IUIVariables uiVariables)
		{
			this.context = context ?? throw new ArgumentNullException(nameof(context));
			this.lookup = lookup ?? throw new ArgumentNullException(nameof(lookup));
			this.fontLoader = fontLoader ?? throw new ArgumentNullException(nameof(fontLoader));
			this.uiVariables = uiVariables ?? throw new ArgumentNullException(nameof(uiVariables));
			this.calloutResource = Resources.Load<GameObject>("Callout");

			if (calloutResource == null)
			{
				throw new Exception("Failed to load callout prefab at resources path $Callout");
			}

			// The pattern has no special characters, so every literal occurrence is replaced.
			this.matchPattern = new Regex("#ObjectName");
		}

		public BaseCalloutView Build(ICalloutData data)
		{
			var nodeTransform = context.GetTransformForIndex(data.NodeIndex);
			var calloutFont = fontLoader.LoadRobotoRegular();
			// The evaluator ignores the match and returns the node name, so a title such as "Check
			// #ObjectName" on a node named "Valve" becomes "Check Valve".
			var titleTemplate = matchPattern.Replace(data.Title, m => nodeTransform.name);
			var descriptionTemplate = matchPattern.Replace(data.Description, m => nodeTransform.name);

			// Text and background colours are converted with .gamma. LineColor falls back to the
			// description background without alpha when no line colour was given. A missing
			// WorldScale selects RelativeEstimate with a zero size instead of ExactWorldScale.
			var model = new CalloutViewModel()
			{
				ID = data.NodeIndex.AsGuid(),
				Target = nodeTransform,
				Visible = data.IsVisibile,
				Billboard = true,
				Scale = data.Scale,
				Offset = data.Offset.ToUnityVector3ConvertHandedness(),
				CalloutPanelDirection = CalloutPanelDirection.Right,
				LineEndpointOffset = Vector3.zero,

				TitleTemplate = titleTemplate,
				Title = titleTemplate,
				TitleTextColor = data.TitleTextColor.ToUnityColor().gamma,
				TitleBackgroundColor = data.TitleBackgroundColor.ToUnityColor().gamma,
				DescriptionTemplate = descriptionTemplate,
				Description = descriptionTemplate,
				DescriptionTextColor = data.DescriptionTextColor.ToUnityColor().gamma,
				DescriptionBackgroundColor = data.DescriptionBackgroundColor.ToUnityColor().gamma,
				LineColor = data.LineColor != null ? data.LineColor.Value.ToUnityColor() : data.DescriptionBackgroundColor.ToUnityColorWithoutAlpha(),
				ShowBullets = false,
				ScaleType = data.WorldScale != null ? CalloutPanelScaleType.ExactWorldScale : CalloutPanelScaleType.RelativeEstimate,
				WorldScaleInMeters = data.WorldScale == null ? Vector2.zero : data.WorldScale.Value.ToUnityVector2(),

				TitleFont = calloutFont,
				DescriptionFont = calloutFont,
				LayoutVersion = data.LayoutVersion,
			};

			var view = UnityEngine.Object.Instantiate(calloutResource).GetComponent<BaseCalloutView>();
			view.SetModel(model);
			model.SubscribeToVariables(uiVariables);

			// With includeInactive true, inactive ancestors and the node itself are searched.
			// Exactly one InstantiatedGLTFObject must be found: none, or two nested ones, throws.
			var components = nodeTransform.GetComponentsInParent<InstantiatedGLTFObject>(true);
			
			if (components.Length != 1)
			{
				throw new Exception($"Could not find glTF Scene for Node {data.NodeIndex} when building Callout for Node.");
			}

			// worldPositionStays is true, so reparenting keeps the view's current world pose.
			view.transform.SetParent(components[0].transform, true);
			// CalloutLookup.Add overwrites, so building a second callout for the same node index
			// replaces the earlier entry.
			lookup.Add(data.NodeIndex, view);

			return view;
		}
	}
}
