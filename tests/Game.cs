using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scenes for a test, from a prefs file written by the test; the clock asks the
/// time server stand-in on this machine.
/// </summary>
public static class Game
{
	static Game()
	{
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + TimeServer.Start(0).Port);
	}

	public static string PrefsFile;

	public static Session Start(string scene, string prefs = "{}")
	{
		Random.InitState(1);
		PrefsFile = Path.GetTempFileName();
		File.WriteAllText(PrefsFile, prefs);
		return Restart(scene);
	}

	/// <summary>
	/// A new launch on the prefs that the last run saved.
	/// </summary>
	public static Session Restart(string scene)
	{
		return new Session(scene, PrefsFile);
	}

	public static string Run(this Session session, params string[] lines)
	{
		var output = string.Empty;
		foreach (var line in lines)
			output += session.Execute(line);
		return output;
	}

	public static T Get<T>(string name) where T : Component
	{
		return Session.Find(name).GetComponent<T>();
	}
}
