// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP GET through HttpClient, which honours the http_proxy setting.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The request starts when the object is made and runs off the frame loop; a coroutine that yields
	/// it resumes once isDone. Game time is simulated much faster than wall time, so the frame that
	/// resumes such a coroutine waits for the answer (up to 10 s).
	/// </summary>
	public class WWW
	{
		static readonly HttpClient _client = new HttpClient();
		readonly Task _request;
		volatile bool _isDone;
		string _text = string.Empty;
		string _error;

		public WWW(string url)
		{
			_request = Get(url);
		}

		public bool isDone
		{
			get { return _isDone; }
		}

		/// <summary>
		/// The body of the response; empty until done, or when the request failed.
		/// </summary>
		public string text
		{
			get { return _isDone ? _text : string.Empty; }
		}

		/// <summary>
		/// Null when the request succeeded.
		/// </summary>
		public string error
		{
			get { return _isDone ? _error : null; }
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
					else
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
			_isDone = true;
		}
	}
}
