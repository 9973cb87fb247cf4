// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP GET through HttpClient, which honours the http_proxy setting.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The request starts when the object is made and runs off the frame loop; a coroutine that yields
	/// it resumes once it is done. Game time is simulated much faster than wall time, so the frame that
	/// resumes such a coroutine waits for the answer (up to 10 s).
	/// </summary>
	public class WWW
	{
		static readonly HttpClient _client = new HttpClient();
		readonly Task _request;
		volatile bool _isDone;
		string _text = string.Empty;

		public WWW(string url)
		{
			_request = Get(url);
		}

		/// <summary>
		/// The body of the response; empty until done, or when the request failed.
		/// </summary>
		public string text
		{
			get { return _isDone ? _text : string.Empty; }
		}

		/// <summary>
		/// Nothing is left to free: the response is released once its body is read.
		/// </summary>
		public void Dispose()
		{
		}

		internal bool Finish()
		{
			_request.Wait(TimeSpan.FromSeconds(10));
			return _isDone;
		}

		async Task Get(string url)
		{
			try
			{
				using (var response = await _client.GetAsync(url))
				{
					var body = await response.Content.ReadAsStringAsync();
					if (response.IsSuccessStatusCode)
						_text = body;
				}
			}
			catch (Exception)
			{
			}
			_isDone = true;
		}
	}
}
