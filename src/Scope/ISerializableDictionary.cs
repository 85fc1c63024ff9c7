/*
 * Converts a typed dictionary to and from a string-keyed object dictionary, and reports its key
 * and value types.
 */
using System;
using System.Collections.Generic;

namespace Scope
{
	public interface ISerializableDictionary
	{
		Type GetKeyType();

		Type GetValueType();

		Dictionary<string, object> CastToSimpleDictionary();

		void PopulateFromSimpleDictionary(Dictionary<string, object> dict);
	}
}
