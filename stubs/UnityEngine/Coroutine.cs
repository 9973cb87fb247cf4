// Stand-in for UnityEngine.Coroutine, YieldInstruction and WaitForSeconds (Unity engine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>
	/// Waits in scaled game time, so it does not end while the time scale is 0.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _stopped;
		internal bool _done;
		internal int _startFrame;
		object _waitFor;
		float _resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_stack.Push(routine);
		}

		/// <summary>
		/// Resumes the routine when what it waits for is over; returns false once it has finished.
		/// </summary>
		internal bool Step()
		{
			if (_stopped || !_owner || !_owner.gameObject.activeInHierarchy)
				return Finish();
			if (_waitFor is WaitForSeconds && Time.time < _resumeTime)
				return true;
			if (_waitFor is Coroutine && !((Coroutine)_waitFor)._done)
				return true;
			if (_waitFor is WWW && !((WWW)_waitFor).Finish())
				return true;
			while (_stack.Count > 0)
			{
				var routine = _stack.Peek();
				if (!routine.MoveNext())
				{
					_stack.Pop();
					continue;
				}
				_waitFor = routine.Current;
				if (_waitFor is IEnumerator)
				{
					_stack.Push((IEnumerator)_waitFor);
					continue;
				}
				if (_waitFor is WaitForSeconds)
					_resumeTime = Time.time + ((WaitForSeconds)_waitFor)._seconds;
				return true;
			}
			return Finish();
		}

		bool Finish()
		{
			_done = true;
			return false;
		}
	}
}
