/*
 * Hooks run before and after serializing a top-level object of type T, and after deserializing it.
 */
namespace Scope.Publishing
{
	public interface IWorkLinkPublishBehaviour<T>
	{
		void BeforeWorkLinkSerialize(T topLevelObject);
		void AfterWorkLinkSerialize();
		void AfterWorkLinkDeserialize(T topLevelObject);
	}
}
