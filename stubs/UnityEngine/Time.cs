// Stand-in for UnityEngine.Time (Unity engine): simulated game time that the host advances frame by frame.
namespace UnityEngine
{
	public class Time
	{
		internal static float _deltaTime;
		internal static float _time;
		internal static float _fixedTime;
		internal static bool _inFixedStep;

		/// <summary>
		/// Inside FixedUpdate this is the fixed step, as in Unity.
		/// </summary>
		public static float deltaTime
		{
			get { return _inFixedStep ? fixedDeltaTime : _deltaTime; }
		}

		public static float time
		{
			get { return _inFixedStep ? _fixedTime : _time; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public sealed class Screen
	{
		public static int width { get; set; } = 1280;
	}

	public class Application
	{
		/// <summary>
		/// The host steps frames of 1 / targetFrameRate seconds; 60 when not set.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;

		internal static void Log(string message, LogType type)
		{
			System.Console.WriteLine("[" + type + "] " + message);
		}
	}

	public enum LogType
	{
		Error, Assert, Warning, Log, Exception
	}

	public class Debug
	{
		public static void Log(object message)
		{
			Application.Log(message == null ? "Null" : message.ToString(), LogType.Log);
		}
	}
}
