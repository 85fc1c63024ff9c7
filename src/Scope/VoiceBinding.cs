/*
 * Passes the voice setting through as plain text, writing it to the SDK under the fixed "Voice"
 * name rather than the Property field.
 */
using System;

namespace Scope
{
	public class VoiceBinding : UntypedPropertyBinding
	{
		public override void Initialize() { }

		public override void SetValueUntyped(object value)
		{
			ScopeSDK.sdk.SetProperty("Voice", value.ToString());
		}

		public override object ToValueUntyped(string value)
		{
			return value;
		}

		public override Type Type()
		{
			return typeof(string);
		}
	}
}
