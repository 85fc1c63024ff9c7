/*
 * Generic event payload for a list store item; the constructor throws on a null item.
 */
using System;

namespace Scope.Core
{
	public class ListStoreEventArgs<T> : EventArgs
	{
		public ListStoreEventArgs(T item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			this.Item = item;
		}

		public T Item { get; private set; }
	}
}
