// The host: loads a scene, runs frames and reads the player's typed commands (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// "--prefs PATH" sets the prefs file and "--service PATH" the service file; any other word
	/// becomes the scene, and the last one wins. A trailing "--prefs" with no path falls through
	/// and becomes the scene name.
	/// </summary>
	public static int Main(string[] args)
	{
		string scene = "Garage";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.FilePath = args[++i];
			else if (args[i] == "--service" && i + 1 < args.Length) Scenes.ServiceFile = args[++i];
			else scene = args[i];
		}
		if (Scenes.ServiceFile != null) ServiceState.Load(Scenes.ServiceFile);
		Scenes.Register();
		// A name found among the tracks is loaded through LevelLoader; any other name is loaded as
		// a scene.
		if (TracksConfig.Instance.Tracks.ContainsKey(scene)) SA_Singleton<LevelLoader>.Instance.LoadTrack(TracksConfig.Instance.Tracks[scene]);
		else EngineHost.LoadScene(scene);
		Frames(50);
		Console.WriteLine("scene " + EngineHost.SceneName + " loaded; commands: tick [N], wait SECONDS, call Type.Method [args], mouse X Y, screen, quit");
		string line;
		// Reads commands until the input ends or quit is typed; blank lines and lines starting
		// with # are skipped. A failure prints one error line and the loop goes on; for a failure
		// inside an invoked method, the inner exception's message is shown instead of the
		// reflection wrapper's.
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			try { Console.WriteLine(Run(line)); }
			catch (Exception e) { Console.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
		}
		return 0;
	}

	public static string Run(string line)
	{
		// Null separators split on any whitespace and empty words are dropped, so "tick   5" gives
		// tick and 5. An empty line would leave no words[0] and throw, which Main avoids by
		// skipping blank lines.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "tick":
				Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
				return "ok";
			case "wait":
				// Seconds become frames through FramesFor. A missing argument for wait or mouse
				// throws IndexOutOfRangeException, which Main reports as an error.
				Frames(EngineHost.FramesFor(Num(words[1])));
				return "ok";
			case "mouse":
				Input.mousePosition = new Vector3(Num(words[1]), Num(words[2]), 0);
				return "ok";
			case "screen":
				return ShowScreen();
			case "call":
				return Call(words[1], words.Skip(2).ToArray());
			default:
				return "unknown command: " + words[0];
		}
	}

	/// <summary>Frames at the game's pace, so answers from the network arrive as they would in play.</summary>
	static void Frames(int n)
	{
		// Frame i is due i × FrameTime seconds after the start. If FrameTime were 0.02, frame 3
		// would be due at 60 ms, and with 45 ms elapsed the loop sleeps 15 ms. When running behind
		// it doesn't sleep, so late frames run back to back and none are skipped.
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 1; i <= n; i++)
		{
			EngineHost.Frame();
			int ahead = (int)(i * EngineHost.FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0) System.Threading.Thread.Sleep(ahead);
		}
	}

	/// <summary>
	/// Invariant culture, so "1.5" parses the same under any locale.
	/// </summary>
	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Each active object that shows text, as path: text, then the scene's name.</summary>
	public static string ShowScreen()
	{
		var lines = new List<string>();
		// Disabled Text components and empty texts are skipped, and the scene line always comes
		// last.
		foreach (Text t in EngineHost.FindAll(typeof(Text), false).Cast<Text>())
			if (t.enabled && !string.IsNullOrEmpty(t.text)) lines.Add(EngineHost.PathOf(t.gameObject) + ": " + t.text);
		lines.Add("scene: " + EngineHost.SceneName);
		return string.Join(Environment.NewLine, lines);
	}

	/// <summary>The billing stand-in's types: no press reaches them.</summary>
	static readonly Type[] Billing = { typeof(UM_InAppPurchaseManager), typeof(AndroidInAppPurchaseManager) };

	/// <summary>What holds the player's purchases and progress: only its values can be read.</summary>
	static readonly Type[] Progress = { typeof(ST_BillingManager), typeof(PlayerData), typeof(MoneyController), typeof(InventoryController), typeof(UnlockController), typeof(UpgradeController) };

	/// <summary>Calls a public method of the first (or #N-th) active component of a type, then runs a frame.</summary>
	public static string Call(string target, string[] args)
	{
		// target is Type.Method or Type#N.Method, split at the last dot, so a target with no dot
		// throws. For example, MultiplayerDuelPanel#2.M picks the second active
		// MultiplayerDuelPanel; without # the first is used.
		int dot = target.LastIndexOf('.');
		string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
		int index = 1;
		if (typeName.Contains('#'))
		{
			index = int.Parse(typeName.Substring(typeName.IndexOf('#') + 1));
			typeName = typeName.Substring(0, typeName.IndexOf('#'));
		}
		Type type = FindType(typeName) ?? throw new ArgumentException("no type " + typeName);
		// Billing types refuse every call. Progress types allow only property getters, whose
		// method names begin with get_, so PlayerData.get_StarsCount is answered and any setter or
		// other method is refused.
		if (Billing.Contains(type) || (Progress.Contains(type) && !methodName.StartsWith("get_")))
			throw new ArgumentException("refused: " + typeName + "." + methodName + " is no player's press; buying is the store's and the garage's own buttons");
		Object obj = EngineHost.FindAll(type, false).Skip(index - 1).FirstOrDefault() ?? throw new ArgumentException("no active " + typeName + " #" + index);
		// Overloads are tried in the order GetMethods returns them, which .NET does not fix. The
		// first with the right count whose arguments all convert is invoked, and then one frame
		// runs.
		foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName && m.GetParameters().Length == args.Length))
		{
			object[] values;
			if (!TryConvert(m.GetParameters(), args, out values)) continue;
			object result = m.Invoke(obj, values);
			Frames(1);
			// Void methods answer ok; others append the result's ToString, and a null result
			// leaves "ok: " alone.
			return m.ReturnType == typeof(void) ? "ok" : "ok: " + result;
		}
		throw new ArgumentException("no public method " + methodName + " of " + typeName + " takes those arguments");
	}

	static Type FindType(string name)
	{
		// Searches the game's assembly before UnityEngine's and matches only the short name among
		// UnityEngine.Object types, so namespaces are ignored and the first match wins.
		foreach (Assembly a in new[] { typeof(Singletone<>).Assembly, typeof(GameObject).Assembly })
		{
			Type t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
			if (t != null) return t;
		}
		return null;
	}

	static bool TryConvert(ParameterInfo[] ps, string[] args, out object[] values)
	{
		values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			Type pt = ps[i].ParameterType;
			string a = args[i];
			try
			{
				// Strings pass as typed, enums go by member name, and Vector3 is x,y or x,y,z with
				// z defaulting to 0. Bool is true or false, and other primitives parse through the
				// invariant culture. Any other parameter type, or a value that fails to parse
				// (such as "1" for a Vector3), makes this overload unusable instead of raising an
				// error.
				if (pt == typeof(string)) values[i] = a;
				else if (pt.IsEnum) values[i] = Enum.Parse(pt, a);
				else if (pt == typeof(Vector3)) { float[] v = a.Split(',').Select(Num).ToArray(); values[i] = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0); }
				else if (pt == typeof(bool)) values[i] = bool.Parse(a);
				else if (pt.IsPrimitive) values[i] = Convert.ChangeType(a, pt, CultureInfo.InvariantCulture);
				else return false;
			}
			catch (Exception) { return false; }
		}
		return true;
	}
}
