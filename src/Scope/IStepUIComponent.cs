/*
 * A step UI part that can be asked to clean up.
 */
namespace Scope
{    
	public interface IStepUIComponent
	{
		void CleanUp();
	}
}
