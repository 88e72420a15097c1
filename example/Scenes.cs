// The start's scenes: what Unity would load from the game's six scenes, the objects the managers look
// up by name, with the components they get, parented as the layers show them, and the buttons.
using UnityEngine;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions.Screen;

namespace nordevan.dev.hero50.example
{
	// A button on screen: a tap sends its handler's name to its manager.
	public class Button : MonoBehaviour
	{
		public GameObject manager;
		public string handler;

		public void Tap()
		{
			// SendMessage finds the handler by name, so the name must match the manager's method
			// exactly, case included, and manager must be set before the first tap.
			manager.SendMessage(handler);
		}
	}

	public static class Scenes
	{
		public static void Register()
		{
			// These names are the ones scenes are loaded and checked by, as in Engine.Scene ==
			// "Result".
			Engine.RegisterScene("Title", Title);
			Engine.RegisterScene("SPThanks", SPThanks);
			Engine.RegisterScene("Castle", Castle);
			Engine.RegisterScene("Field", Field);
			Engine.RegisterScene("Dungeon", Dungeon);
			Engine.RegisterScene("Result", Result);
		}

		// Components are added in the order their Start must run.
		private static void Title()
		{
			Make("TransitionManager").AddComponent<TransitionManager>();
			Make("NendAdManager").AddComponent<NendAdManager>();
			var title = Make("TitleManager");
			// The buttons are made before TitleManager is added, so the objects it looks up by
			// name already exist.
			MakeButton("PlayBtn", null, title, "OnTapPlayBtn");
			MakeButton("SPThanksBtn", null, title, "OnTapSPThanksBtn");
			MakeButton("SNSBtn", null, title, "OnTapSNSBtn");
			title.AddComponent<TitleManager>();
		}

		private static void SPThanks()
		{
			Make("TransitionManager").AddComponent<TransitionManager>();
			var thanks = Make("SPThanksManager");
			MakeButton("BackBtn", null, thanks, "OnTapBackBtn");
			thanks.AddComponent<SPThanksManager>();
		}

		private static void Castle()
		{
			Make("TransitionManager").AddComponent<TransitionManager>();
			Make("IAPManager").AddComponent<IAPManager>();
			var castle = Make("CastleManager");
			// The window's object exists before CastleManager is added, but its component comes
			// only after, so CastleManager's Start runs first.
			var window = MakeMessageWindow();
			var btnLayer = Make("BtnLayer");
			MakeButton("GoBtn", btnLayer, castle, "OnTapGoBtn");
			MakeButton("ShopBtn", btnLayer, castle, "OnTapShopBtn");
			Make("ItemText", Make("InfoLayer")).AddComponent<tk2dTextMesh>();
			// A null parent puts the shop at the root. Its items call CastleManager, and CancelBtn
			// calls CancelBuy.
			MakeShop(null, castle, "CancelBtn", "CancelBuy");
			Make("Hero").AddComponent<tk2dSpriteAnimator>();
			Make("Queen");
			castle.AddComponent<CastleManager>();
			window.AddComponent<MessageWindowManager>();
		}

		private static void Field()
		{
			Make("TransitionManager").AddComponent<TransitionManager>();
			Make("Hero").AddComponent<tk2dSpriteAnimator>();
			Make("FieldManager").AddComponent<FieldManager>();
		}

		private static void Dungeon()
		{
			Make("TransitionManager").AddComponent<TransitionManager>();
			Make("IAPManager").AddComponent<IAPManager>();
			Make("tk2dCamera");
			var window = MakeMessageWindow();
			Make("ItemText", Make("InfoLayer")).AddComponent<tk2dTextMesh>();
			var charaLayer = Make("CharaLayer");
			Make("Hero", charaLayer).AddComponent<tk2dSpriteAnimator>();
			Make("Queen", charaLayer);
			var battleLayer = Make("BattleLayer");
			// Bosses are numbered 1 to 6, each with an object under CharaLayer and a sprite under
			// BattleLayer.
			for (int i = 1; i <= 6; i++)
			{
				Make("Boss" + i, charaLayer).AddComponent<tk2dSprite>();
				Make("BossSprite" + i, battleLayer).AddComponent<tk2dSprite>();
			}
			Make("StatusWindowText1", Make("StatusWindow", battleLayer)).AddComponent<tk2dTextMesh>();
			// Index i - 1 pairs Btn1 with commands[0]. The handler names are sent exactly as
			// written here.
			string[] commands = { "OnTapCommand1", "OnTapCommand2", "onTapCommand3" };
			for (int i = 1; i <= 3; i++)
			{
				// Each button's text is its child, so BtnText1 sits under Btn1.
				Make("BtnText" + i, MakeButton("Btn" + i, battleLayer, battleLayer, commands[i - 1])).AddComponent<tk2dTextMesh>();
			}
			// BattleLayer is both parent and receiver, so these handlers reach the BattleManager
			// added to it below.
			MakeButton("JudgementHitArea", battleLayer, battleLayer, "onTapJudgementHitArea");
			MakeShop(battleLayer, battleLayer, "CloseBtn", "DevilEvent3");
			// Both managers are kept because the transitions below call back into them.
			var battleManager = battleLayer.AddComponent<BattleManager>();
			var dungeonManager = Make("DungeonManager").AddComponent<DungeonManager>();
			window.AddComponent<MessageWindowManager>();
			Make("Wipe").AddComponent<WipeScreen>().onTransitionOutComplete = dungeonManager.TransitionOutComplete;
			Make("Fader").AddComponent<FadeScreen>().onTransitionOutComplete = dungeonManager.FadeOutComplete;
			Make("ResultFader").AddComponent<WipeScreen>().onTransitionOutComplete = battleManager.RevengeChance;
			Make("JudgementFader").AddComponent<WipeScreen>().onTransitionOutComplete = battleManager.OnCompletedJudgementFader;
		}

		private static void Result()
		{
			Make("TransitionManager").AddComponent<TransitionManager>();
			var result = Make("ResultManager");
			Make("count").AddComponent<tk2dTextMesh>();
			Make("comment").AddComponent<tk2dTextMesh>();
			MakeButton("BackBtn", null, result, "OnTapBackBtn");
			MakeButton("SNSBtn", null, result, "OnTapSNSBtn");
			result.AddComponent<ResultManager>();
		}

		// The manager's object; its component is added once the window is built.
		private static GameObject MakeMessageWindow()
		{
			var manager = Make("MessageWindowManager");
			var layer = Make("MessageWindowLayer");
			MakeButton("MessageWindow", layer, manager, "OnTapMessageWindow");
			Make("MessageWindowText", layer).AddComponent<tk2dTextMesh>();
			return manager;
		}

		private static void MakeShop(GameObject parent, GameObject manager, string close, string closeHandler)
		{
			// Items 1 to 3 call BuyItem1 to BuyItem3. The close button's name and handler differ
			// by scene.
			var shopLayer = Make("ShopLayer", parent);
			for (int i = 1; i <= 3; i++)
			{
				MakeButton("Item" + i, shopLayer, manager, "BuyItem" + i);
			}
			MakeButton(close, shopLayer, manager, closeHandler);
		}

		private static GameObject MakeButton(string name, GameObject parent, GameObject manager, string handler)
		{
			var button = Make(name, parent);
			var component = button.AddComponent<Button>();
			component.manager = manager;
			component.handler = handler;
			return button;
		}

		private static GameObject Make(string name, GameObject parent = null)
		{
			var o = new GameObject(name);
			// A null parent leaves the object at the scene root.
			o.transform.parent = parent?.transform;
			return o;
		}
	}
}
