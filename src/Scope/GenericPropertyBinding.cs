/*
 * Every frame Update reads the bound property string from the SDK, converts it with the subclass
 * ToValue and applies it with SetValue; Initialize runs that once immediately.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public abstract class GenericPropertyBinding<T, V> : UntypedPropertyBinding, IUpdatableBinding where T : Component
	{
		/// <summary>
		/// Fetched with GetComponent on every access, not cached.
		/// </summary>
		public T Target
		{
			get
			{
				return this.GetComponent<T>();
			}
		}

		public override Type Type()
		{
			return typeof(V);
		}

		public override void SetValueUntyped(object value)
		{
			SetValue((V)value);
		}

		public override object ToValueUntyped(string value)
		{
			return ToValue(value);
		}

		public void Update()
		{
			if (ScopeSDK.sdk != null)
			{
				string str = ScopeSDK.sdk.GetProperty(Property);
				V newValue = ToValue(str);
				SetValue(newValue);
			}
		}

		public abstract V ToValue(string value);

		public abstract void SetValue(V value);

		public override void Initialize()
		{
			this.Update();
		}
	}
}
