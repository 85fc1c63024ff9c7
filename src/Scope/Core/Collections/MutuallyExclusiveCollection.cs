/*
 * Keeps a list of items of which at most one is selected at a time. Selecting a new item raises
 * Deselected for the old one before Selected for the new one. Select and Deselect throw for items
 * that were never added, and removing the selected item raises Deselected first.
 */
using System;
using System.Collections.Generic;

namespace Scope.Core.Collections
{
	public class MutuallyExclusiveCollection<T>
	: IMutuallyExclusiveCollection<T>
	where T : class
	{
		public event Action<T> Selected;
		public event Action<T> Deselected;

		public void Add(T item)
		{
			_items.Add(item);
		}

		public void Remove(T item)
		{
			if (_currentSelection == item)
			{
				Deselected?.Invoke(item);
				_currentSelection = null;
			}
			_items.Remove(item);
		}

		public void Select(T item)
		{
			if (!_items.Contains(item)) { throw new InvalidOperationException("Cannot select item as it does not exist in the collection"); }
			// Selecting the item that is already selected raises no events.
			if (_currentSelection != item)
			{
				if (_currentSelection != null)
				{
					Deselected?.Invoke(_currentSelection);
				}
				_currentSelection = item;
				Selected?.Invoke(item);
			}
		}

		public void Deselect(T item)
		{
			if (!_items.Contains(item)) { throw new InvalidOperationException("Cannot deselect item as it does not exist in the collection"); }
			if (_currentSelection == item)
			{
				if (_currentSelection != null)
				{
					Deselected?.Invoke(_currentSelection);
				}
				_currentSelection = null;
			}
		}

		private readonly List<T> _items = new List<T>();
		private T _currentSelection;
	}
}
