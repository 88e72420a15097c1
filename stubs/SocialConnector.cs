// Stand-in for SocialConnector, the share sheet: logs what would be shared and whether the image is there.
using System.IO;
using UnityEngine;

public class SocialConnector
{
	public static void Share(string text, string url, string textureUrl)
	{
		Engine.Log("share: " + text.Replace("\n", " ") + " " + url + " " + textureUrl + (File.Exists(textureUrl) ? "" : " (no image)"));
	}
}
