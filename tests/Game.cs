using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using nordevan.dev.hero50.example;

namespace nordevan.dev.hero50.tests
{
	// Plays as the start does: example/'s scenes, taps by button name, game time run until idle.
	static class Game
	{
		public static readonly string[] Fight = { "MessageWindow", "Btn1", "Btn3", "JudgementHitArea", "CloseBtn" };

		public static readonly List<string> Log = new List<string>();

		// The message window's text after each step, while it is on screen.
		public static readonly List<string> Shown = new List<string>();

		// A save folder of the test's own with new data, a seeded coin, and the Title scene.
		public static void Start(int seed = 0)
		{
			Application.persistentDataPath = Directory.CreateTempSubdirectory("hero50").FullName;
			Util.Reset();
			UnityEngine.Random.InitState(seed);
			Engine.TakeLog();
			Log.Clear();
			Shown.Clear();
			Program.Start();
			Record();
		}

		// Loads a scene as a transition would.
		public static void Load(string scene)
		{
			Engine.LoadScene(scene);
			Engine.RunUntilIdle();
			Record();
		}

		public static void Tap(params string[] names)
		{
			foreach (string name in names)
			{
				Assert.True(Program.Tap(name), name + " is not on screen");
				Record();
			}
		}

		// Taps the first of the buttons that is on screen until done holds.
		public static void TapUntil(Func<bool> done, params string[] buttons)
		{
			for (int taps = 0; !done(); taps++)
			{
				Assert.True(taps < 3000, "it never happened");
				Tap(buttons.First(OnScreen));
			}
		}

		// Plays new games, each with its own seed, until one gives the wanted branch.
		public static void Retry(Func<bool> play)
		{
			for (int seed = 0; seed < 1000; seed++)
			{
				Start(seed);
				if (play())
				{
					return;
				}
			}
			Assert.Fail("the wanted branch never came");
		}

		public static void ToCastle()
		{
			Tap("PlayBtn");
			TapUntil(() => OnScreen("GoBtn"), "MessageWindow");
		}

		// Through the castle and the first boss's line into the battle.
		public static void ToBattle(int items = 0)
		{
			ToCastle();
			GlobalData.Sekaijunoha(items);
			Tap("GoBtn", "MessageWindow");
		}

		// Taps the hit area until the Judgement's strikes are spent; returns how many there were.
		public static int Strikes()
		{
			int strikes = 0;
			for (; OnScreen("JudgementHitArea"); strikes++)
			{
				Tap("JudgementHitArea");
			}
			return strikes;
		}

		public static bool OnScreen(string name)
		{
			return GameObject.Find(name) != null;
		}

		public static string Text(string name)
		{
			return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
		}

		public static string Message
		{
			get { return OnScreen("MessageWindowText") ? Text("MessageWindowText") : null; }
		}

		public static string[] Buttons()
		{
			return Engine.FindAll<Button>().Select(b => b.gameObject.name).ToArray();
		}

		public static T Saved<T>(string tag)
		{
			return ES2.Load<T>(GlobalData.FILE_NAME + "?tag=" + tag);
		}

		private static void Record()
		{
			Log.AddRange(Engine.TakeLog());
			if (Message != null)
			{
				Shown.Add(Message);
			}
		}
	}
}
