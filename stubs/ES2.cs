// Working replacement for Easy Save 2 (ES2): each file lives in Application.persistentDataPath and keeps
// each tag's value, so a new process loads what the last one saved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class ES2
{
	public static bool Exists(string identifier)
	{
		return File.Exists(PathOf(identifier));
	}

	// identifier: "file?tag=name"
	public static void Save<T>(T param, string identifier)
	{
		var tags = Read(identifier);
		tags[TagOf(identifier)] = Convert.ToString(param, CultureInfo.InvariantCulture);
		File.WriteAllText(PathOf(identifier), JsonSerializer.Serialize(tags));
	}

	public static T Load<T>(string identifier)
	{
		return (T)Convert.ChangeType(Read(identifier)[TagOf(identifier)], typeof(T), CultureInfo.InvariantCulture);
	}

	public static void Delete(string identifier)
	{
		File.Delete(PathOf(identifier));
	}

	private static string PathOf(string identifier)
	{
		return Path.Combine(Application.persistentDataPath, identifier.Split('?')[0]);
	}

	private static string TagOf(string identifier)
	{
		return identifier.Split("?tag=")[1];
	}

	private static Dictionary<string, string> Read(string identifier)
	{
		return Exists(identifier)
			? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PathOf(identifier)))
			: new Dictionary<string, string>();
	}
}
