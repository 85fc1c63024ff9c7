/*
 * Exposes the stored inset value as an audio file name, read-only.
 */
namespace Scope
{
	public class AudioBinding : SelectableInsetPropertyBinding
	{
		public string FileName
		{
			get
			{
				return this.value;
			}
		}
	}
}
