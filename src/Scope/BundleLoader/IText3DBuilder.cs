/*
 * Builds a TextMeshPro object from a node's 3D text data.
 */
using TMPro;

namespace Scope.BundleLoader
{
	public interface IText3DBuilder
	{
		public TextMeshPro Build(IText3DData data);
	}
}
