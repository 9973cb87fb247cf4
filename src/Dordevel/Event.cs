/*
 * Listeners run in the order added, from a snapshot, so ones added during Invoke wait for the
 * next.
 */
using System;
using System.Collections.Generic;

namespace Dordevel
{
	public class Event<T>
	{
		readonly List<Action<T>> _listeners = new List<Action<T>>();

		public void AddListener(Action<T> listener)
		{
			_listeners.Add(listener);
		}

		public void Invoke(T value)
		{
			var listeners = _listeners.ToArray();
			for (int i = 0; i < listeners.Length; i++)
			{
				listeners[i](value);
			}
		}
	}
}
