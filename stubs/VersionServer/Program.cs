// Replacement for the game's version server: GET /api/version/online answers the minimum client
// version. Usage: dotnet run --project stubs/VersionServer -- --port 5080 --min 1.0.0
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class VersionServer
{
	public static void Main (string[] args)
	{
		int port = 5080;
		string min = "1.0.0";
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args [i] == "--port")
				port = int.Parse (args [i + 1]);
			else if (args [i] == "--min")
				min = args [i + 1];
		}
		Start (port, min);
		Console.WriteLine ("Version server on 127.0.0.1:" + port + ", minimum " + min);
		Thread.Sleep (Timeout.Infinite);
	}

	/// <summary>Serves the minimum version on 127.0.0.1:port until the listener is stopped.</summary>
	public static HttpListener Start (int port, string min)
	{
		var listener = new HttpListener ();
		listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		listener.Start ();
		new Thread (() => {
			while (listener.IsListening) {
				HttpListenerContext ctx;
				try {
					ctx = listener.GetContext ();
				} catch (Exception) {
					return;
				}
				bool found = ctx.Request.HttpMethod == "GET" && ctx.Request.Url.AbsolutePath.TrimEnd ('/') == "/api/version/online";
				byte[] body = Encoding.UTF8.GetBytes (found ? min : "not found");
				ctx.Response.StatusCode = found ? 200 : 404;
				ctx.Response.KeepAlive = false;	// no idle connection outlives a stopped server and answers a client's next request
				ctx.Response.OutputStream.Write (body, 0, body.Length);
				ctx.Response.Close ();
			}
		}) { IsBackground = true }.Start ();
		return listener;
	}
}
