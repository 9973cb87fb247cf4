using System;

/// <summary>
/// dotnet run --project example -- &lt;Scene&gt; [--prefs FILE]: plays a scene with commands typed on standard
/// input; dotnet run --project example -- timeserver [PORT]: runs the time server stand-in.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "timeserver")
		{
			var server = TimeServer.Start(args.Length > 1 ? int.Parse(args[1]) : 8085);
			Console.WriteLine("time server on 127.0.0.1:" + server.Port + "; press Enter to stop");
			Console.ReadLine();
			server.Stop();
			return;
		}
		var prefs = Array.IndexOf(args, "--prefs");
		var session = new Session(args.Length > 0 ? args[0] : "Hangar", prefs >= 0 ? args[prefs + 1] : null);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Console.Write(session.Execute(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
		session.Execute("quit");
	}
}
