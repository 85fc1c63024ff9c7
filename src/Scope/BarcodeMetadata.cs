/*
 * An immutable pair of a barcode description and its values, with both get-only properties set
 * once by the constructor.
 */
using System.Collections.Generic;

namespace Scope
{
	public struct BarcodeMetadata
	{
		public string Description
		{
			get;
		}

		public IEnumerable<string> Values
		{
			get;
		}

		public BarcodeMetadata(string Description, IEnumerable<string> Values)
		{
			this.Description = Description;
			this.Values = Values;
		}
	}
}
