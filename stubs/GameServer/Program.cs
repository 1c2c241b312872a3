// Stand-in for the game's web server: takes the requests of ST_WebServer on this machine, logs
// each one, answers {"ok":true}, and refuses every purchase validation ({"valid":false}).
using System;
using System.IO;
using System.Net;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8085/";
		var listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("game server stand-in listening on " + prefix);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			try { Answer(context); }
			catch (Exception e) { Console.WriteLine("request dropped: " + e.Message); }
		}
	}

	static void Answer(HttpListenerContext context)
	{
		string body;
		using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
		string action = context.Request.Url.AbsolutePath.Trim('/');
		Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + context.Request.HttpMethod + " /" + action + " " + body);
		string answer = action == "purchase" ? "{\"valid\":false}" : "{\"ok\":true}";
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(answer);
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
