/*
 * Wraps the integer that selects which inset panel is shown; prints as that number.
 */
namespace Scope
{
	public class InsetType
	{
		public InsetType(int index)
		{
			this.Index = index;
		}

		public int Index { get; set; }

		public override string ToString()
		{
			return Index.ToString();
		}
	}
}
