// Stand-in for UnityEngine.Events (Unity engine): UnityAction and the UnityEvent that a button raises.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>
		/// Listeners added at run time; a copy made by Instantiate starts without them, as in Unity.
		/// </summary>
		[NonSerialized]
		internal readonly List<UnityAction> _calls = new List<UnityAction>();

		public void RemoveAllListeners()
		{
			_calls.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		/// <summary>
		/// A null listener is kept out, so it does nothing when the event is invoked.
		/// </summary>
		public void AddListener(UnityAction call)
		{
			if (call != null)
				_calls.Add(call);
		}

		/// <summary>
		/// Calls the listeners present when invoked, even if one of them changes the list.
		/// </summary>
		public void Invoke()
		{
			foreach (var call in _calls.ToArray())
				call();
		}
	}
}
