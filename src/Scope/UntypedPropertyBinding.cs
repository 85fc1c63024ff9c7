/*
 * Base for property bindings: names the SDK property and its fallback text, carries grouping and
 * size settings, and declares the type, conversion, apply and setup hooks that subclasses
 * implement.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace Scope
{
	public abstract class UntypedPropertyBinding : MonoBehaviour
	{
		public string Property;

		public string DefaultValue;

		public string GroupName;
		public string GroupColumn;
		public string GroupRow;
		public string GroupPosition;

		public bool ClearButton;

		public float width = 0f;
		public float height = 0f;

		public abstract Type Type();
		public abstract object ToValueUntyped(string value);
		public abstract void SetValueUntyped(object value);

		public abstract void Initialize();

	}
}
