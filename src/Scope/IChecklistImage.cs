/*
 * Raw checklist image bytes with their width, height and orientation.
 */
namespace Scope
{
	public interface IChecklistImage
	{
		global::QuadTexcoords Orientation { get; }
		int Width { get; }
		int Height { get; }
		byte[] RawBytes { get; }
	}
}
