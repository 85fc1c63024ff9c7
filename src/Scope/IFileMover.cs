namespace Scope
{
	/// <summary>
	/// Utility class to handle moving, copying, and probably deleting files.
	/// This functionality is platform dependent.
	/// </summary>
	public interface IFileMover
	{
		/// <summary>
		/// Copies a file from one place to another.
		/// </summary>
		/// <param name="source">The full path of the file to copy.</param>
		/// <param name="destinationDir">The directory to copy the file to.</param>
		/// <returns>The new full path of the file.</returns>
		string CopyFile(string source, string destinationDir);

		/// <summary>
		/// Moves a file from one place to another.
		/// </summary>
		/// <param name="source">The full path of the file to move.</param>
		/// <param name="destinationDir">The directory to move the file to.</param>
		/// <returns>The new full path of the file.</returns>
		string MoveFile(string source, string destinationDir);
	}
}
