// Stand-in for Unity's engine (UnityEngine.Networking): UnityWebRequest making a real HTTP request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public event Action<AsyncOperation> completed;

		internal void Complete ()
		{
			isDone = true;
			completed?.Invoke (this);
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	// The request runs on HttpClient (5 s timeout); its result is delivered on the main thread
	// at the start of the next frame (that frame waits for it).
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (5) };
		readonly Dictionary<string, string> headers = new Dictionary<string, string> ();

		public string url { get; }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler ();
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError => responseCode >= 400;
		public bool isDone { get; private set; }

		UnityWebRequest (string url) { this.url = url; }

		public static UnityWebRequest Get (string uri) => new UnityWebRequest (uri);

		public void SetRequestHeader (string name, string value) => headers [name] = value;

		public UnityWebRequestAsyncOperation SendWebRequest ()
		{
			var op = new UnityWebRequestAsyncOperation { webRequest = this };
			var work = Task.Run (async () => {
				try {
					var req = new HttpRequestMessage (HttpMethod.Get, url);
					foreach (var h in headers) req.Headers.TryAddWithoutValidation (h.Key, h.Value);
					using (var resp = await client.SendAsync (req)) {
						responseCode = (long)resp.StatusCode;
						downloadHandler.text = await resp.Content.ReadAsStringAsync ();
						if (!resp.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
					}
				} catch (Exception e) {
					isNetworkError = true;
					error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
				}
			});
			EngineLoop.posted.Add ((work, () => {
				isDone = true;
				op.Complete ();
			}));
			return op;
		}

		/// <summary>
		/// Dispose does nothing in this stub, while Unity's releases the request's resources.
		/// </summary>
		public void Dispose () { }
	}
}
