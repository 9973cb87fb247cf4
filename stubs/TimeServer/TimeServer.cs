// Stand-in for the maker's timestamp server (api.dordevel.org/timestamp.php): a local HTTP proxy target that answers the current Unix time.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Listens on 127.0.0.1 and takes requests as a proxy gets them (absolute URL in the request line) or
/// plain ones; a path ending in /timestamp.php gets the Unix time in seconds, anything else 404.
/// </summary>
public class TimeServer
{
	readonly TcpListener _listener;

	TimeServer(int port)
	{
		_listener = new TcpListener(IPAddress.Loopback, port);
		_listener.Start();
		Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
	}

	public int Port { get; private set; }

	/// <summary>
	/// Port 0 picks a free port; Port tells which.
	/// </summary>
	public static TimeServer Start(int port)
	{
		var server = new TimeServer(port);
		Task.Run(() => server.Accept());
		return server;
	}

	public void Stop()
	{
		_listener.Stop();
	}

	void Accept()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = _listener.AcceptTcpClient();
			}
			catch (Exception)
			{
				return;
			}
			Task.Run(() => Answer(client));
		}
	}

	static void Answer(TcpClient client)
	{
		using (client)
		{
			var stream = client.GetStream();
			var reader = new StreamReader(stream, Encoding.ASCII);
			var request = reader.ReadLine() ?? string.Empty;
			string header;
			do
				header = reader.ReadLine();
			while (!string.IsNullOrEmpty(header));
			var parts = request.Split(' ');
			var path = parts.Length > 1 ? parts[1].Split('?')[0] : string.Empty;
			string status = "404 Not Found", body = "Not Found";
			if (path.EndsWith("/timestamp.php"))
			{
				status = "200 OK";
				body = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			}
			var response = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
			stream.Write(response, 0, response.Length);
		}
	}
}
