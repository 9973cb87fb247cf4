// Stand-in for the Amplitude analytics SDK: each event goes to the log, nothing is sent.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Amplitude
{
	static readonly Amplitude _instance = new Amplitude();

	public static Amplitude Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Logs "Amplitude: event".
	/// </summary>
	public void logEvent(string evt)
	{
		Debug.Log("Amplitude: " + evt);
	}

	/// <summary>
	/// Logs "Amplitude: event {key=value, ...}" with the properties in their given order.
	/// </summary>
	public void logEvent(string evt, IDictionary<string, object> eventProperties)
	{
		var line = new StringBuilder("Amplitude: ").Append(evt).Append(" {");
		bool first = true;
		foreach (var pair in eventProperties)
		{
			if (!first)
				line.Append(", ");
			line.Append(pair.Key).Append('=').Append(pair.Value);
			first = false;
		}
		Debug.Log(line.Append('}').ToString());
	}
}
