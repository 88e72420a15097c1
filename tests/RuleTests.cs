/*
 * Checks the game's rules through the shared Game test helpers: luck draws and JP restore,
 * purchase totals and their cap, loading with no save file, castle dialogue, result titles, and
 * boss battles. Battle tests wrap a run in Retry with a lambda that returns whether the run
 * reached the outcome under test; the asserts after it read the final messages.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static nordevan.dev.hero50.tests.Game;

namespace nordevan.dev.hero50.tests
{
	// The rules those plays rest on.
	public class RuleTests
	{
		/// <summary>
		/// Message texts that mark a landed strike, used both to count hits and to stop tapping.
		/// </summary>
		private static readonly string[] Hits = { "ヒット", "クリティカルヒット！" };

		[Fact]
		public void OnlyAWonDrawCountsLuckAndRestoresJPUpTo999()
		{
			GlobalData.Init();
			// Starting below the cap means a win must land exactly on 999, so a restore is told
			// apart from no change.
			GlobalData.jp = 990;
			bool won = false, lost = false;
			for (int i = 0; i < 100 && !(won && lost); i++)
			{
				int luck = GlobalData.LuckCount(), jp = GlobalData.jp;
				if (Util.DrawJoker())
				{
					won = true;
					Assert.Equal(luck + 1, GlobalData.LuckCount());
					Assert.Equal(999, GlobalData.jp);
				}
				else
				{
					lost = true;
					Assert.Equal(luck, GlobalData.LuckCount());
					Assert.Equal(jp, GlobalData.jp);
				}
			}
			Assert.True(won && lost);
		}

		[Fact]
		public void CompletedPurchasesAddItemsUpTo99AndSave()
		{
			Start();
			ToCastle();
			// Totals trace the item sizes: item1 gives 3, item2 adds 10 (13), item3 adds 30 (43,
			// 73), then 73+30 is capped at 99.
			foreach (var (item, total) in new[] { (1, 3), (2, 13), (3, 43), (3, 73), (3, 99) })
			{
				UnityPurchasing.CompletePurchase("nordevan.dev.hero50percent.item" + item);
				Assert.Equal(total, Saved<int>("Sekaijunoha"));
			}
		}

		[Fact]
		public void LoadWithNoSaveWritesNewData()
		{
			Start();
			// With the file gone and 4 set only in memory, Load must write the current data, so
			// the saved value reads 4.
			ES2.Delete(GlobalData.FILE_NAME);
			GlobalData.Sekaijunoha(4);
			Util.Load();
			Assert.Equal(4, Saved<int>("Sekaijunoha"));
		}

		[Theory]
		[InlineData(false, false, false, "おう「きみのかつやくに　きたいしているぞ")]
		[InlineData(false, true, false, "おう「さらなる たかみをめざすがよい")]
		[InlineData(true, false, false, "おう「かみのしずくをつかうのもいいかもな")]
		[InlineData(true, true, false, "おう「だが　まだまだだ\\nいつでも あいてになろう")]
		[InlineData(false, false, true, "おう「きみなら　できるとおもっていたよ")]
		public void CastleTalkFollowsTheSaveAndTheRun(bool continuous, bool savedQueen, bool withQueen, string secondLine)
		{
			Start();
			GlobalData.IsFirstPlay(false);
			GlobalData.IsContinuousPlay(continuous);
			GlobalData.IsSavedQueen(savedQueen);
			GlobalData.IsWithQueen(withQueen);
			Load("Castle");
			TapUntil(() => OnScreen("GoBtn"), "MessageWindow");
			// Rows hold a literal backslash-n, turned into a real newline before comparing the
			// second shown line.
			Assert.Equal(secondLine.Replace("\\n", "\n"), Shown[1]);
			Assert.Equal(savedQueen || withQueen, OnScreen("Queen"));
			// The saved flag follows withQueen, even in rows where savedQueen was set true.
			Assert.Equal(withQueen, Saved<bool>("IsSavedQueen"));
		}

		[Theory]
		[InlineData(100, "かくりつにみりょうされしもの")]
		[InlineData(80, "かみがかり の ゆうしゃ")]
		[InlineData(50, "きせき の ゆうしゃ")]
		[InlineData(30, "きょううん の ゆうしゃ")]
		[InlineData(10, "しん の ゆうしゃ")]
		[InlineData(9, "ふつう の ゆうしゃ")]
		public void ResultTitleByWonDraws(int count, string title)
		{
			Start();
			// Rows sit at each title's lower bound, with 9 just under the lowest.
			GlobalData.LuckCount(count);
			Load("Result");
			Assert.Equal(title, Text("comment"));
		}

		[Fact]
		public void BossNameAndHPByFloor()
		{
			Retry(() =>
			{
				ToCastle();
				Tap("GoBtn");
				// Set after Go but before the next tap, so the encounter uses floor 3.
				GlobalData.Floor(3);
				Tap("MessageWindow");
				Assert.Equal("しれん3 があらわれた", Message);
				TapUntil(() => Message == "しれん3　をたおした" || Message == "いしきが　とおのく", "MessageWindow", "Btn1");
				return Message == "しれん3　をたおした";
			});
			// Floor 3's boss falls to exactly four hit messages.
			Assert.Equal(4, Shown.Count(Hits.Contains));
		}

		[Fact]
		public void JudgementDoesAtLeastOneDamage()
		{
			Retry(() =>
			{
				ToBattle();
				GlobalData.jp = 999;
				Tap("MessageWindow", "Btn3", "MessageWindow", "MessageWindow");
				Strikes();
				// This sound means a strike hit; only runs where none did are kept.
				if (Log.Contains("sound: SWORD_Whoosh_Hit_Armor_Hard_RR8_mono"))
				{
					return false;
				}
				// No strike hit, yet the boss is down to 1 HP: the next hit fells it.
				TapUntil(() => Hits.Contains(Message) || Message == "いしきが　とおのく", "MessageWindow", "Btn1");
				if (Message == "いしきが　とおのく")
				{
					return false;
				}
				Tap("MessageWindow");
				return true;
			});
			Assert.Equal("しれん1　をたおした", Message);
		}

		[Fact]
		public void BossSixTakesDoubleStrikesAndNoDamage()
		{
			Start();
			ToCastle();
			GlobalData.IsSavedQueen(true);
			Tap("GoBtn", "MessageWindow", "MessageWindow");
			Assert.Equal("かくりつをしはいするもの があらわれた", Message);
			GlobalData.jp = 999;
			Tap("MessageWindow", "Btn3", "MessageWindow", "MessageWindow");
			Assert.Contains(Strikes(), new[] { 10, 20 });
			var bossHp = typeof(BattleManager).GetField("bossHp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// The field is private, so it is read by reflection; HP stays at int.MaxValue after
			// the strikes.
			Assert.Equal(int.MaxValue, bossHp.GetValue(Engine.FindAll<BattleManager>()[0]));
		}
	}
}
