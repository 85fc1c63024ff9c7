namespace Scope.Publishing
{
	/// <summary>
	/// How much serializable data is exposed; higher values expose more.
	/// </summary>
	public enum SerializationAccessLevel
	{
		/// <summary>
		/// Indicates that no serializable data is accessible.
		/// </summary>
		None = 0,
		/// <summary>
		/// Indicates that all serializable data is accessible except for Private data.
		/// </summary>
		PublicOnly = 1,
		/// <summary>
		/// Indicates that all serializable data is accessible including both public and private serializable data.
		/// </summary>
		All = 2
	}
}
