// Stand-in for the game's web server: takes the requests of ST_WebServer on this machine, at the
// address the game reads from src/Resources/WebServer.txt, logs each one, answers {"ok":true},
// and refuses every purchase validation ({"valid":false}).
using System;
using System.IO;
using System.Net;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefix = null;
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "WebServer.txt")))
			if (line.StartsWith("address=")) prefix = line.Substring("address=".Length).Trim();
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
