using System;
using UnityEngine.Networking;

namespace Battle_Royale
{
	// GET requests against one server; answers arrive on the main thread.
	public class HttpConnection
	{
		private readonly string baseUrl;

		public HttpConnection(string _baseUrl)
		{
			baseUrl = _baseUrl;
		}

		// paramName/paramValue add "?paramName=paramValue" unless paramName is empty.
		public void SendGet(string path, string paramName, string paramValue, Action<DownloadHandler> ok, Action<string> error)
		{
			string url = baseUrl + path;
			if (!string.IsNullOrEmpty(paramName))
				url += "?" + Uri.EscapeDataString(paramName) + "=" + Uri.EscapeDataString(paramValue ?? string.Empty);

			UnityWebRequest req = UnityWebRequest.Get(url);
			req.SendWebRequest().completed += op =>
			{
				if (req.isNetworkError || req.isHttpError)
					error(req.error);
				else
					ok(req.downloadHandler);
			};
		}
	}
}
