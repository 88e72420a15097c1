// The start: loads the Title scene, then reads one button name a line, taps it and runs game time
// until the game waits again, printing what happened (end of input quits).
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace nordevan.dev.hero50.example
{
	public static class Program
	{
		public static void Main()
		{
			Console.OutputEncoding = Encoding.UTF8;
			Start();
			Console.Write(Report());
			for (string line; (line = Console.ReadLine()) != null; )
			{
				string name = line.Trim();
				if (name.Length > 0)
				{
					Console.Write(Tap(name) ? Report() : name + " is not on screen\n");
				}
			}
		}

		public static void Start()
		{
			Scenes.Register();
			Engine.LoadScene("Title");
			Engine.RunUntilIdle();
		}

		// Taps the button of that name if it is on screen, then runs until the game waits again.
		public static bool Tap(string name)
		{
			var button = Engine.FindAll<Button>().FirstOrDefault(b => b.gameObject.name == name);
			if (button == null)
			{
				return false;
			}
			button.Tap();
			Engine.RunUntilIdle();
			return true;
		}

		// What was logged, the scene, the texts and the buttons on screen.
		public static string Report()
		{
			var report = new StringBuilder();
			foreach (string line in Engine.TakeLog())
			{
				report.AppendLine("  " + line.Replace("\n", " "));
			}
			report.AppendLine("[" + Engine.Scene + "]");
			foreach (var text in Engine.FindAll<tk2dTextMesh>())
			{
				report.AppendLine("  " + text.gameObject.name + ": " + text.text.Replace("\n", " "));
			}
			report.AppendLine("buttons: " + string.Join(" ", Engine.FindAll<Button>().Select(b => b.gameObject.name)));
			return report.ToString();
		}
	}
}
