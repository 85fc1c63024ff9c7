/*
 * Stores typed values as strings in one serialized string-keyed store, so subclasses can expose
 * properties through these protected getters and setters. Each setter writes the value's ToString
 * form. Each getter returns a default (empty string, 0, false or zero vector) when a key is absent
 * or null. Vectors use one key per component, named by appending ".x", ".y", ".z" or ".w", and
 * colors reuse the Vector4 keys.
 */
using Scope.Publishing;
using System;
using UnityEngine;

namespace Scope
{
	[Serializable]
	public abstract class MetaData
	{
		[WorkLinkPublish]
		[SerializeField]
		Data data = new Data();

		protected string GetString(string key)
		{
			if (data.ContainsKey(key) && data[key] != null)
				return data[key];
			else return string.Empty;
		}

		protected void SetString(string key, string value)
		{
			data[key] = value;
		}


		protected int GetInt(string key)
		{
			if (data.ContainsKey(key) && data[key] != null)
				return Convert.ToInt32(data[key]);
			else return 0;
		}

		protected void SetInt(string key, int value)
		{
			data[key] = value.ToString();
		}

		protected bool GetBool(string key)
		{
			// Only the exact text "True", as written by bool.ToString, reads as true; "true" or
			// "1" read as false.
			return data.ContainsKey(key) && data[key] == "True";
		}

		protected void SetBool(string key, bool value)
		{
			data[key] = value.ToString();
		}

		protected Vector2 GetVector2(string key)
		{
			const string xSuffix = ".x";
			const string ySuffix = ".y";
			var xKey = key + xSuffix;
			var yKey = key + ySuffix;
			// Every component key must be present, so a half-written vector with only "pos.x"
			// still reads as Vector2.zero.
			if (data.ContainsKey(xKey) && data[xKey] != null
				&& data.ContainsKey(yKey) && data[yKey] != null)
				return new Vector2(Convert.ToSingle(data[xKey]), Convert.ToSingle(data[yKey]));
			else return Vector2.zero;
		}

		protected void SetVector2(string key, Vector2 value)
		{
			const string xSuffix = ".x";
			const string ySuffix = ".y";
			var xKey = key + xSuffix;
			var yKey = key + ySuffix;
			// Example: SetVector2("size", (3, 4)) writes "size.x" = "3" and "size.y" = "4".
			data[xKey] = value.x.ToString();
			data[yKey] = value.y.ToString();
		}

		protected Vector4 GetVector4(string key)
		{
			const string xSuffix = ".x";
			const string ySuffix = ".y";
			const string zSuffix = ".z";
			const string wSuffix = ".w";
			var xKey = key + xSuffix;
			var yKey = key + ySuffix;
			var zKey = key + zSuffix;
			var wKey = key + wSuffix;

			if (data.ContainsKey(xKey) && data[xKey] != null
				&& data.ContainsKey(yKey) && data[yKey] != null
				&& data.ContainsKey(zKey) && data[zKey] != null
				&& data.ContainsKey(wKey) && data[wKey] != null)
				return new Vector4(Convert.ToSingle(data[xKey]), Convert.ToSingle(data[yKey]),
					Convert.ToSingle(data[zKey]), Convert.ToSingle(data[wKey]));
			else
				return Vector4.zero;
		}

		protected void SetVector4(string key, Vector4 value)
		{
			const string xSuffix = ".x";
			const string ySuffix = ".y";
			const string zSuffix = ".z";
			const string wSuffix = ".w";
			var xKey = key + xSuffix;
			var yKey = key + ySuffix;
			var zKey = key + zSuffix;
			var wKey = key + wSuffix;

			data[xKey] = value.x.ToString();
			data[yKey] = value.y.ToString();
			data[zKey] = value.z.ToString();
			data[wKey] = value.w.ToString();
		}

		public Color GetColor(string key)
		{
			// Absent keys give Vector4.zero, which becomes fully transparent black.
			var vec = GetVector4(key);
			return new Color(vec.x, vec.y, vec.z, vec.w);
		}

		public void SetColor(string key, Color value)
		{
			SetVector4(key, new Vector4(value.r, value.g, value.b, value.a));
		}
	}
}
