namespace Scope
{
	/// <summary>
	/// Records who set a visibility override, so it can be cleared by source.
	/// </summary>
	public enum VisibilityOverrideSource
	{
		User, //usually tracking option button or if trackable is manually hidden
		Animation,
	}
}
