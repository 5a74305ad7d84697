// Stand-in for Unity's WWW: a real HTTP GET, started at construction, yielded until done.
// WWW_REDIRECT (e.g. http://127.0.0.1:8123) sends every request to that base instead, path and query kept.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task task;

		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public override bool keepWaiting => !task.IsCompleted;

		public WWW(string url)
		{
			string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
			if (!string.IsNullOrEmpty(redirect) && Uri.TryCreate(url, UriKind.Absolute, out var u))
				url = redirect.TrimEnd('/') + u.PathAndQuery;
			task = Get(url);
		}

		async Task Get(string address)
		{
			try
			{
				using var response = await http.GetAsync(address);
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}
}
