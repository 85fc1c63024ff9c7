using System;

namespace Scope.Core
{
	/// <summary>
	/// Service providers provide a certain type of service. The interface of the service is
	/// specified by the generic type parameter.
	///
	/// This pattern comes in handy when you need a way to update the implementation of a service
	/// that is dynamically loaded after the scene has initialized (like RequiredState). RequiredState
	/// can decide and initialize the appropriate base scene. The base scene then dynamically loads the XR environment.
	/// At this point in time, RequiredState doesn't really know which session/company it will eventually belong to.
	/// When the XR environment has been loaded and the appropriate data fetched, RequiredState may need access to these
	/// two objects via a service (eg. ISessionProvider). The XR environment services are loaded after RequiredState
	/// gets killed off. RequiredState can instead provide an ISessionProvider via the IScopeDependencyInjector service
	/// in the injector.
	/// When the user enters the scene with the xr environment, these services will be there along with RequiredState
	/// that fetches the service from the injector.
	/// After that, RequiredState will be deinitialized. Implementers can do whatever they want.
	/// </summary>
	public interface IServiceProvider<T> : IService
	{
		/// <summary>
		/// May be replaced at runtime; subscribe to OnServiceChanged to follow the change.
		/// </summary>
		T CurrentService { get; }

		event EventHandler<ServiceProviderEventArgs<T>> OnServiceChanged;
	}
}
