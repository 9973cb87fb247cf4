// Stand-in for DOTween's tween types (Demigiant DOTween): tweens, sequences and the hidden updater that advances them each frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal float _duration;
		internal float _elapsed;
		internal bool _playing = true;
		internal bool _killed;
		internal bool _unscaled;
		internal int _frame;
		internal TweenCallback _onComplete;

		/// <summary>
		/// Puts the values where they are at the given time of this tween's own clock.
		/// </summary>
		internal abstract void Goto(float time);

		/// <summary>
		/// Moves to the given time; at the end the tween completes: end values, killed, OnComplete once.
		/// </summary>
		internal void Seek(float time)
		{
			_elapsed = time;
			if (time >= _duration - 0.00001f)
				Complete();
			else
				Goto(time);
		}

		internal void Complete()
		{
			_elapsed = _duration;
			Goto(_duration);
			_killed = true;
			if (_onComplete != null)
				_onComplete();
		}
	}

	public abstract class Tweener : Tween
	{
	}

	/// <summary>
	/// Reads its start value when it starts and moves to the end value with DOTween's default ease, OutQuad.
	/// </summary>
	sealed class ValueTweener<T> : Tweener
	{
		readonly DOGetter<T> _getter;
		readonly DOSetter<T> _setter;
		readonly Func<T, T, float, T> _lerp;
		readonly T _end;
		T _start;
		bool _started;

		internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			_getter = getter;
			_setter = setter;
			_end = end;
			_duration = duration;
			_lerp = lerp;
			TweenUpdater.Add(this);
		}

		internal override void Goto(float time)
		{
			if (!_started)
			{
				_started = true;
				_start = _getter();
			}
			float t = _duration > 0f ? time / _duration : 1f;
			_setter(_lerp(_start, _end, t * (2f - t)));
		}
	}

	/// <summary>
	/// Runs its tweens on its own clock (linear): appended ones one after another, joined ones together
	/// with the last appended.
	/// </summary>
	public sealed class Sequence : Tween
	{
		readonly List<Tween> _tweens = new List<Tween>();
		readonly List<float> _starts = new List<float>();
		internal float _lastStart;

		internal Sequence()
		{
			TweenUpdater.Add(this);
		}

		internal void Insert(float start, Tween tween)
		{
			TweenUpdater.Remove(tween);
			_tweens.Add(tween);
			_starts.Add(start);
			_duration = Math.Max(_duration, start + tween._duration);
		}

		internal override void Goto(float time)
		{
			for (int i = 0; i < _tweens.Count; i++)
			{
				if (time >= _starts[i] && !_tweens[i]._killed)
					_tweens[i].Seek(Math.Min(time - _starts[i], _tweens[i]._duration));
			}
		}
	}

	/// <summary>
	/// Advances the playing tweens in Update, by scaled time or, for unscaled ones, unscaled time; a tween
	/// first moves in the frame after the one that made it. Destroying it drops every tween.
	/// </summary>
	sealed class TweenUpdater : MonoBehaviour
	{
		static TweenUpdater _instance;
		readonly List<Tween> _tweens = new List<Tween>();

		internal static void Add(Tween tween)
		{
			if (!_instance)
			{
				var go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<TweenUpdater>();
			}
			tween._frame = Time.frameCount;
			_instance._tweens.Add(tween);
		}

		internal static void Remove(Tween tween)
		{
			if (_instance)
				_instance._tweens.Remove(tween);
		}

		void Update()
		{
			foreach (var tween in _tweens.ToArray())
			{
				if (!tween._killed && tween._playing && tween._frame != Time.frameCount)
				{
					try
					{
						tween.Seek(tween._elapsed + (tween._unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
					}
					catch (Exception e)
					{
						tween._killed = true;
						Application.Log(e.ToString(), LogType.Exception);
					}
				}
				if (tween._killed)
					_tweens.Remove(tween);
			}
		}

		void OnDestroy()
		{
			foreach (var tween in _tweens)
				tween._killed = true;
			_tweens.Clear();
		}
	}
}
