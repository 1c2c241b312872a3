using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localized strings by token, read once from the Localization strings file (token=text a line).
/// A token the file lacks is shown as it is.
/// </summary>
public class LocalizationController : SA_Singleton<LocalizationController>
{
	private Dictionary<string, string> Strings;

	public string GetLocalizedString (string token)
	{
		if (Strings == null)
		{
			Strings = new Dictionary<string, string> ();
			TextAsset file = Resources.Load<TextAsset> ("Localization");
			foreach (string line in file.text.Split ('\n'))
			{
				int eq = line.IndexOf ('=');
				if (eq > 0)
					Strings[line.Substring (0, eq).Trim ()] = line.Substring (eq + 1).Trim ().Replace ("\\n", "\n");
			}
		}
		if (token == null)
			return string.Empty;
		string text;
		return Strings.TryGetValue (token, out text) ? text : token;
	}
}
