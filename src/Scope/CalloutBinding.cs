/*
 * Converts between a list of callout visibility entries and a prefixed JSON array string, and
 * pushes such lists into the SDK property named by PROPERTY_TYPE.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope {
	public class CalloutBinding : UntypedPropertyBinding {
		public override void Initialize() {
		}
		public static readonly string PROPERTY_TYPE = "Callout";

		/// <summary>
		/// Writes under the fixed "Callout" name, not the inherited Property field.
		/// </summary>
		public override void SetValueUntyped(object value) {
			ScopeSDK.sdk.SetProperty(PROPERTY_TYPE, ToString(value as List<CalloutStepInfo>));
		}

		public override object ToValueUntyped(string value) {
			return FromString(value);
		}
		public static List<CalloutStepInfo> FromString(string str) {
			List<CalloutStepInfo> calloutInfo = new List<CalloutStepInfo>();
			// Text without the Step.JSON_IDENTIFIER prefix yields an empty list; an id that is not
			// a valid Guid makes the Guid constructor throw.
			if(str.StartsWith(Step.JSON_IDENTIFIER)) {
				str = str.Remove(0, Step.JSON_IDENTIFIER.Length);
				JArray array = JArray.Parse(str);
				foreach(JToken token in array) {
					CalloutStepInfo info = new CalloutStepInfo() {
						ID = new Guid(token.Value<string>("id")),
						Visible = token.Value<bool>("visible")
					};
					calloutInfo.Add(info);
				}
			}
			return calloutInfo;
		}
		public static string ToString(List<CalloutStepInfo> stepInfo) {
			JArray jarray = new JArray();
			foreach(var info in stepInfo) {
				JObject jobj = new JObject();
				jobj.Add("id", info.ID.ToString());
				jobj.Add("visible", info.Visible);
				jarray.Add(jobj);
			}
			// Example: one visible entry becomes the prefix followed by a one-element array with
			// "id" and "visible" keys, which FromString reads back into the same entry.
			return Step.JSON_IDENTIFIER + jarray.ToString();
		}

		public override Type Type() {
			return typeof(List<CalloutStepInfo>);
		}
	}
}
