/*
 * Step UI component holding all insets of a step, built only through deserialization by a private
 * converter. The converter loads the whole JSON object, collects the distinct inset ids in it and
 * builds one Inset per id from that same object. InitializeAsync then initializes the insets one
 * at a time in that order, and CleanUp passes on to each.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	[JsonConverter(typeof(InsetCollectionComponentConverter))]
	[StepUIComponent("Insets")]
	public class InsetCollectionComponent : IInsetCollectionComponent
	{
		private class InsetCollectionComponentConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(InsetCollectionComponent);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				var componentData = JObject.Load(reader);

				var insetIds = componentData.CollectUniqueIds();
				var insets = insetIds.Select(id => new Inset(componentData, id)).ToList();

				// Visible is false when the "visible" key is missing.
				return new InsetCollectionComponent
				{
					insets = insets,
					Visible = componentData.ParseValue(VISIBLE_KEY, false)
				};
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				// Writing is refused, so this component cannot be serialized back to JSON.
				throw new InvalidOperationException($"Step UI components only support deserialization");
			}
		}

		public const string COMPONENT_NAME = "Insets";
		public const string VISIBLE_KEY = "visible";

		private List<Inset> insets;
		public bool Visible { get; private set; }

		/// <summary>
		/// Both views return the same list; this one serves the interface.
		/// </summary>
		IEnumerable<IInset> IInsetCollectionComponent.Insets => insets;
		public IReadOnlyList<Inset> Insets => insets;

		public async Task InitializeAsync(StepUIComponentDependencies dependencies)
		{
			foreach (Inset inset in insets)
			{
				await inset.Initialize(dependencies);
			}
		}

		public void CleanUp()
		{
			foreach (Inset inset in insets)
			{
				inset.CleanUp();
			}
		}
	}
}
