using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Dordevel;

/// <summary>
/// Keeps a game clock that survives restarts by adding elapsed Timer milliseconds to the last saved
/// time, and only ever moves it forward to a later server time.
/// </summary>
public class SynchronizedTime : MonoBehaviour
{
	static SynchronizedTime _instance;

	DateTime _currentTime;

	long _lastTimerTime;

	// сохраняем корутин на время коннекта с интернетом, в случае неудачи пытаемся сново
	Coroutine _serverSynchroCoroutine;

	int _playedDays;
	DateTime _nextDayUpdate;


	public static bool Initialized { get; private set; }
	public bool Synchronized { get; private set; }

	/// <summary>
	/// Repeat calls return at once, so only one instance is ever created.
	/// </summary>
	public static void Init()
	{
		if (_instance)
			return;

		_instance = new GameObject("SynchronizedTime").AddComponent<SynchronizedTime>();
		_instance.Load();
		Initialized = true;
	}

	void Load()
	{
		DontDestroyOnLoad(this);

		Synchronized = false;

		// last save time hasn't found
		if(!SavePrefs.HasKey("LastSynchroTime", true))
		{
			_currentTime = DateTime.UtcNow;
			_lastTimerTime = Timer.Instance.GetCurrentTime();
		}
		else
		{
			// Saved values are DateTime ticks, so the clock resumes from the last save plus
			// whatever Timer reports as passed since.
			_currentTime = new DateTime(SavePrefs.Get<long>("LastSynchroTime", 0, true));
			_lastTimerTime = SavePrefs.Get<long>("LastTimerTime", 0, true);

			// syncronize time according to passed timer seconds
			long curentTime = Timer.Instance.GetCurrentTime();
			// If the timer reading went backwards, the saved time is kept unchanged rather than
			// rewound, and the clock counts on from the new reading.
			if (curentTime > _lastTimerTime)
			{
				_currentTime = _currentTime.AddMilliseconds(curentTime - _lastTimerTime);
			}
			_lastTimerTime = curentTime;
		}

		_playedDays = SavePrefs.GetInt("PlayedDays", 0, true);
		// On the first run the day counter advances one day after the current time.
		if (!SavePrefs.HasKey("LastDayUpdate", true))
			_nextDayUpdate = Time.AddDays(1);
		else
			_nextDayUpdate = new DateTime(SavePrefs.Get<long>("LastDayUpdate", 0, true));

		// сматрим время через интернет
		_serverSynchroCoroutine = StartCoroutine("SynchronizeCoroutine");

		// сохраняем время пожароду
		StartCoroutine("SaveCoroutine");
	}

	public static void Save()
	{
		if (_instance == null)
			return;

		// Reading Time here first brings the clock up to date, so the saved ticks and timer value
		// match.
		SavePrefs.Set("LastSynchroTime", Time.Ticks, true);
		SavePrefs.Set("LastTimerTime", _instance._lastTimerTime, true);

		SavePrefs.SetInt("PlayedDays", _instance._playedDays, true);
		SavePrefs.Set("LastDayUpdate", _instance._nextDayUpdate.Ticks, true);
	}

	public static DateTime Time
	{
		get
		{
			_instance.UpdateTime();
			return _instance._currentTime;
		}
	}

	// обновляемм время после снятия с паузы
	void UpdateTime()
	{
		long curentTime = Timer.Instance.GetCurrentTime();

		// если произошло обнуление экстраполятора
		if(curentTime < _lastTimerTime)
		{
			_lastTimerTime = curentTime;
			return;
		}

		_currentTime = _currentTime.AddMilliseconds(curentTime - _lastTimerTime);
		_lastTimerTime = curentTime;
	}

	public static void TimeForward(float seconds)
	{
		_instance._currentTime = Time.AddSeconds(seconds);
	}

	IEnumerator SynchronizeCoroutine()
	{
		var tryDelay = new WaitForSeconds(5);

		while (!Synchronized)
		{
			// Each try sends a new request, so a failed or unparsable response is fetched again.
			WWW request = new WWW("http://api.dordevel.org/timestamp.php");
			yield return request;

			// Get values from server
			long serverTime = 0;
			long.TryParse(request.text, out serverTime);
			request.Dispose();

			// Seconds since 1970 are turned into a DateTime, e.g. 86400 gives 2 January 1970.
			if(serverTime > 0)
			{
				var serverDate = new DateTime(1970, 1, 1).AddSeconds(serverTime);

				// time from server is greater then local one
				if(serverDate > Time)
				{
					_currentTime = serverDate;
					_lastTimerTime = Timer.Instance.GetCurrentTime();

					Synchronized = true;
				}

				break;
			}
			else
				yield return tryDelay;
		}

		_serverSynchroCoroutine = null;
	}

	IEnumerator SaveCoroutine()
	{
		var saveDelay= new WaitForSeconds(3);

		while(true)
		{
			yield return saveDelay;

			Save();
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	/// <summary>
	/// Regaining focus restarts synchronization only when no attempt is running; losing focus
	/// saves.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			if (_serverSynchroCoroutine == null)
				_serverSynchroCoroutine = StartCoroutine("SynchronizeCoroutine");
		}
		else
			Save();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
			if (_serverSynchroCoroutine == null)
				_serverSynchroCoroutine = StartCoroutine("SynchronizeCoroutine");
		}
		else
			Save();
	}

	public static int DaysPlayed
	{
		get
		{
			RefreshDays();
			return _instance._playedDays;
		}
	}

	/// <summary>
	/// Catches up several days at once, e.g. three days offline adds 3 to the count and moves the
	/// next update 3 days on.
	/// </summary>
	static void RefreshDays()
	{
		while (_instance._nextDayUpdate < Time)
		{
			_instance._playedDays++;
			_instance._nextDayUpdate = _instance._nextDayUpdate.AddDays(1);
		}
	}

	public static TimeSpan TimeToDayUpdate
	{
		get
		{
			RefreshDays();
			return _instance._nextDayUpdate - Time;
		}
	}
}
