/*
 * Holds the current instance of a service and raises OnServiceChanged with the new and the
 * previous instance each time SetService replaces it.
 */
using System;
using Scope.Core;
using UnityEngine;

namespace Scope.RemoteAR.Services
{
	public class UpdateableServiceProvider<T> : ServiceBase, IUpdateableServiceProvider<T>
	{
		public T CurrentService { get; private set; }

		private readonly bool IgnoreEqual;

		public UpdateableServiceProvider(bool ignoreEqualUpdates = false)
		{
			IgnoreEqual = ignoreEqualUpdates;
		}

		public void SetService(T newService)
		{
			// Equal updates are skipped only when this was requested and a current service exists,
			// so a change from null always notifies.
			if (IgnoreEqual && (CurrentService != null))
			{
				if (CurrentService.Equals(newService))
				{
					return;
				}
			}
			var oldService = CurrentService;
			CurrentService = newService;
			OnServiceChanged?.Invoke(this, new ServiceProviderEventArgs<T>(newService, oldService));
		}

		public event EventHandler<ServiceProviderEventArgs<T>> OnServiceChanged;
	}
}
