/*
 * Pairs a numeric photo id with its file name; ToString returns only the id.
 */
namespace Scope
{
	public class PhotoIdentifier
	{
		public int ID { get; }
		public string PhotoFileName { get; }

		public PhotoIdentifier(int id, string fileName) {
			ID = id;
			PhotoFileName = fileName;
		}

		public override string ToString () {
			return this.ID.ToString ();
		}
	}
}
