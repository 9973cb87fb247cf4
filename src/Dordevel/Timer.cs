using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// A millisecond clock (Instance) and countdown timers that report the remaining time every frame.
	/// </summary>
	public class Timer
	{
		static Timer _instance;
		static TimerUpdater _updater;
		static readonly List<Timer> _timers = new List<Timer>();

		float _timeLeft;
		bool _ignoreTimeScale;
		Action _onComplete;
		Action<float> _onUpdate;

		public static Timer Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Timer();
				}
				return _instance;
			}
		}

		public bool isActive { get; private set; }

		/// <summary>
		/// Milliseconds of the machine's uptime, which runs on while the game is closed.
		/// </summary>
		public long GetCurrentTime()
		{
			return Environment.TickCount64;
		}

		/// <summary>
		/// Counts time seconds down; onUpdate gets the remaining seconds each frame, onComplete runs once at 0.
		/// </summary>
		public static Timer StartTimer(float time, Action onComplete, bool ignoreTimeScale, Action<float> onUpdate)
		{
			if (!_updater)
			{
				var updater = new GameObject("Timer");
				UnityEngine.Object.DontDestroyOnLoad(updater);
				_updater = updater.AddComponent<TimerUpdater>();
			}
			var timer = new Timer();
			timer._timeLeft = time;
			timer._ignoreTimeScale = ignoreTimeScale;
			timer._onComplete = onComplete;
			timer._onUpdate = onUpdate;
			timer.isActive = true;
			_timers.Add(timer);
			return timer;
		}

		public void Stop()
		{
			isActive = false;
			_timers.Remove(this);
		}

		void Tick()
		{
			_timeLeft = Mathf.Max(0f, _timeLeft - (_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime));
			if (_onUpdate != null)
			{
				_onUpdate(_timeLeft);
			}
			if (_timeLeft > 0f || !isActive)
			{
				return;
			}
			Stop();
			if (_onComplete != null)
			{
				_onComplete();
			}
		}

		class TimerUpdater : MonoBehaviour
		{
			void Update()
			{
				var timers = _timers.ToArray();
				for (int i = 0; i < timers.Length; i++)
				{
					if (timers[i].isActive)
					{
						timers[i].Tick();
					}
				}
			}

			void OnDestroy()
			{
				for (int i = 0; i < _timers.Count; i++)
				{
					_timers[i].isActive = false;
				}
				_timers.Clear();
			}
		}
	}
}
