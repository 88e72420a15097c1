using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static nordevan.dev.hero50.tests.Game;

// GlobalData and the engine stand-in are shared statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace nordevan.dev.hero50.tests
{
	// One short test for each thing a player does, played through example/'s scenes.
	public class PlayTests
	{
		[Fact]
		public void StartShowsTheTitle()
		{
			Start();
			Assert.Equal("Title", Engine.Scene);
			Assert.Contains("sound: rpg_01_loop", Log);
			Assert.Equal(new[] { "PlayBtn", "SPThanksBtn", "SNSBtn" }, Buttons());
		}

		[Fact]
		public void PlayLoadsTheSaveAndGoesToTheCastle()
		{
			Start();
			// The save is written before PlayBtn, so the load it triggers reads 5.
			ES2.Save<int>(5, GlobalData.FILE_NAME + "?tag=Sekaijunoha");
			Tap("PlayBtn");
			Assert.Equal("Castle", Engine.Scene);
			Assert.Equal(5, GlobalData.Sekaijunoha());
		}

		[Fact]
		public void SpecialThanksAndBack()
		{
			Start();
			Tap("SPThanksBtn");
			Assert.Equal("SPThanks", Engine.Scene);
			Tap("BackBtn");
			Assert.Equal("Title", Engine.Scene);
		}

		[Fact]
		public void ShareFromTitleAndResult()
		{
			Start();
			Tap("SNSBtn");
			// Loading Result directly gives a second share screen, so two identical share lines
			// are counted.
			Load("Result");
			Tap("SNSBtn");
			string image = Application.persistentDataPath + "/image.png";
			Assert.True(File.Exists(image));
			Assert.Equal(2, Log.Count(l => l == "share: 勇者50% 50%を引き続けるだけ！ http://google.com/ " + image));
		}

		[Fact]
		public void CastleTalkOnFirstPlay()
		{
			Start();
			ToCastle();
			Assert.Equal("おう「きてくれたか　ゆうしゃよ\nまっていたぞ", Shown[0]);
			// On first play the king's talk is 14 messages long.
			Assert.Equal(14, Shown.Count);
			Assert.Equal(new[] { "GoBtn", "ShopBtn" }, Buttons());
			Assert.Equal("0", Text("ItemText"));
		}

		[Fact]
		public void ShopAnswersUnpaidAndCancelShowsAnAd()
		{
			Start();
			ToCastle();
			Tap("ShopBtn");
			Assert.Equal("しょうにん「いらっしゃい\nながたびには「かみのしずく」がおすすめだよ！", Message);
			Tap("MessageWindow");
			Assert.Equal(new[] { "Item1", "Item2", "Item3", "CancelBtn" }, Buttons());
			// The store answers every purchase unpaid, so the item count stays at 0.
			Tap("Item1", "Item2", "Item3");
			Assert.Equal(0, GlobalData.Sekaijunoha());
			for (int i = 1; i <= 3; i++)
			{
				Assert.Contains("log: Purchase failed: nordevan.dev.hero50percent.item" + i, Log);
			}
			Tap("CancelBtn");
			Assert.Equal(new[] { "GoBtn", "ShopBtn" }, Buttons());
			Assert.Contains("ad: interstitial shown", Log);
		}

		[Fact]
		public void GoThroughTheFieldToTheDungeon()
		{
			Start();
			ToCastle();
			Tap("GoBtn");
			Assert.Contains("scene: Field", Log);
			Assert.Equal("Dungeon", Engine.Scene);
			Assert.Equal("？？？？「グルルル・・・　にんげん　とおさない", Message);
		}

		[Fact]
		public void FiveFloorsRescueTheQueenThenTheRunStartsAtBossSix()
		{
			Start(1);
			ToCastle();
			// 99 items let each knock-out be met with an item, so the run can reach Result.
			GlobalData.Sekaijunoha(99);
			Tap("GoBtn");
			TapUntil(() => Engine.Scene == "Result", Fight);
			string[] defeated = { "しれん1", "しれん2", "しれん3", "しれん4", "まおう" };
			// The five floors fall in order, and the last is the demon lord.
			Assert.Equal(defeated.Select(b => b + "　をたおした"), Shown.Where(s => s.EndsWith("をたおした")));
			Assert.Contains("ひめ「たすけてくれて　ありがとう", Shown);
			Assert.Equal(5, GlobalData.Floor());

			Tap("BackBtn");
			TapUntil(() => OnScreen("GoBtn"), "MessageWindow");
			Tap("GoBtn");
			// After the rescue, the king greets a waiting hero instead of the first-play talk.
			Assert.Equal("おう「まっていたぞ　じゅんびはいいな？", Message);
		}

		[Fact]
		public void BattleTurnsUntilTheBossFalls()
		{
			Start();
			ToBattle(99);
			Assert.Equal("しれん1 があらわれた", Message);
			Tap("MessageWindow");
			Assert.Equal(new[] { "Btn1", "Btn2" }, Buttons());
			Assert.Equal("しょう こうげき", Text("BtnText1"));
			Tap("Btn1");
			Assert.Contains(Message, new[] { "ゆうしゃの　こうげき", "しれん1　のこうげき" });
			TapUntil(() => Message == "しれん1　をたおした", Fight);
			Tap("MessageWindow");
			Assert.False(OnScreen("BattleLayer"));
			Assert.Equal("しれん１「グルルル・・・　おれ　まけた\nにんげん　ここ　とおる", Message);
		}

		[Theory]
		[InlineData("Btn1", "Dungeon", 999, 2)]
		[InlineData("Btn2", "Result", 0, 3)]
		public void KnockedOutWithItemsUseOrNot(string choice, string scene, int hp, int items)
		{
			Start();
			// With 3 items, using one leaves 2 and restores hp to 999. Declining ends the run with
			// all 3 still saved.
			ToBattle(3);
			TapUntil(() => OnScreen("Btn1") && Text("BtnText1") == "つかう", Fight);
			Tap(choice);
			Assert.Equal(scene, Engine.Scene);
			Assert.Equal(hp, GlobalData.hp);
			Assert.Equal(items, Saved<int>("Sekaijunoha"));
		}

		[Fact]
		public void KnockedOutWithoutItemsGameOver()
		{
			KnockOutUntil(() => Engine.Scene == "Result");
		}

		[Fact]
		public void KnockedOutWithoutItemsTheAngelRevives()
		{
			KnockOutUntil(() => Message == "てんし「まだ たたかいは　おわっていません！");
			TapUntil(() => OnScreen("Btn1"), "MessageWindow");
			Assert.Equal(999, GlobalData.hp);
			Assert.Equal("しょう こうげき", Text("BtnText1"));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void KnockedOutWithoutItemsTheDevilsShop(bool paid)
		{
			// Message may be null between screens, hence ?. and == true.
			KnockOutUntil(() => Message?.StartsWith("あくま") == true);
			TapUntil(() => OnScreen("CloseBtn"), "MessageWindow");
			Tap("Item1");
			if (paid)
			{
				// Only this call completes a purchase; without it the devil's offer fails and the
				// run ends.
				UnityPurchasing.CompletePurchase("nordevan.dev.hero50percent.item1");
			}
			Tap("CloseBtn", "MessageWindow");
			Assert.Equal(paid ? "Dungeon" : "Result", Engine.Scene);
			Assert.Equal(paid, OnScreen("Btn1") && Text("BtnText1") == "つかう");
		}

		[Fact]
		public void JudgementSpendsJPAndStrikes()
		{
			Start();
			ToBattle();
			GlobalData.jp = 999;
			Tap("MessageWindow");
			Assert.Equal(new[] { "Btn3" }, Buttons());
			Tap("Btn3");
			// Judgement spends the JP, so 999 drops below 100.
			Assert.True(GlobalData.jp < 100);
			Tap("MessageWindow", "MessageWindow");
			Assert.Equal("きりかかる", Text("BtnText3"));
			Assert.Contains(Strikes(), new[] { 5, 10 });
			int hits = Log.Count(l => l == "sound: SWORD_Whoosh_Hit_Armor_Hard_RR8_mono");
			// Two hits are exactly what it takes to fell boss 1.
			Assert.Equal(hits >= 2, Message == "しれん1　をたおした");
		}

		[Fact]
		public void ResultCountsTheRunsWonDraws()
		{
			Start();
			ToBattle();
			TapUntil(() => Engine.Scene == "Result", Fight);
			Assert.Equal("50% × " + GlobalData.LuckCount() + "かい", Text("count"));
			Assert.Contains("ad: interstitial shown", Log);
			Tap("BackBtn");
			Assert.Equal("Castle", Engine.Scene);
		}

		[Fact]
		public void SaveDataLastsUntilReset()
		{
			Start();
			GlobalData.IsFirstPlay(false);
			GlobalData.IsSavedQueen(true);
			GlobalData.Sekaijunoha(7);
			Util.Save();
			// The next process starts from the defaults and loads the save.
			GlobalData.IsFirstPlay(true);
			GlobalData.IsSavedQueen(false);
			GlobalData.Sekaijunoha(0);
			Util.Load();
			Assert.False(GlobalData.IsFirstPlay());
			Assert.True(GlobalData.IsSavedQueen());
			Assert.Equal(7, GlobalData.Sekaijunoha());

			Util.Reset();
			Assert.True(Saved<bool>("IsFirstPlay"));
			Assert.False(Saved<bool>("IsSavedQueen"));
			Assert.Equal(0, Saved<int>("Sekaijunoha"));
		}

		[Fact]
		public void OneAdManagerLoadsAndShows()
		{
			Start();
			Tap("SPThanksBtn", "BackBtn");
			Assert.DoesNotContain("ad: interstitial loaded", Log);
			var managers = Engine.FindAll<NendAdManager>();
			Assert.Single(managers);
			managers[0].Show();
			Assert.Contains("ad: interstitial shown", Engine.TakeLog());
		}

		[Fact]
		public void OneStoreListenerRegistersAndListsTheItems()
		{
			// The singleton is a static that survives other tests, so it is cleared to see the
			// first creation.
			typeof(IAPManager).GetField("m_Singleton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Start();
			ToCastle();
			Tap("GoBtn");
			// Castle and Dungeon each add an IAPManager, but only the first creates a listener.
			Assert.Equal(1, Log.Count(l => l == "log: Create UnityIAPStoreListener"));
			Assert.Contains("log: Already Exist UnityIAPStoreListener", Log);
			for (int i = 1; i <= 3; i++)
			{
				Assert.Contains(Log, l => l.StartsWith("log: nordevan.dev.hero50percent.item" + i));
			}
		}

		// Knocks the hero out with no items until the revenge chance gives the wanted outcome.
		private static void KnockOutUntil(Func<bool> outcome)
		{
			// The knock-out outcome is random, so whole battles are replayed until it comes.
			Retry(() =>
			{
				ToBattle();
				TapUntil(() => Message == "いしきが　とおのく", Fight);
				Tap("MessageWindow");
				return outcome();
			});
		}
	}
}
