using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Reads a config's data file (a JSON list under Resources/Configs) into its templates.
/// </summary>
public static class ConfigReader
{
	private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
	{
		IncludeFields = true,
		Converters = { new JsonStringEnumConverter () }
	};

	public static List<T> Read<T> (string name)
	{
		TextAsset file = Resources.Load<TextAsset> ("Configs/" + name);
		return JsonSerializer.Deserialize<List<T>> (file.text, Options);
	}
}
