/*
 * Drives the castle scene as a state machine that Update polls. Start picks a starting state from
 * GlobalData flags, and tween callbacks advance it through StateIncrement: 110 becomes 111, where
 * UpdateEvent shows the king's dialogue once and parks at 999. The dialogue's callback ShowUI then
 * reveals the buttons. The go button starts a new run and loads the Field scene; the shop button
 * opens the purchase menu.
 */
using UnityEngine;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using DarkTonic.MasterAudio;
using NendUnityPlugin.AD;

namespace nordevan.dev.hero50
{
	public class CastleManager : MonoBehaviour {

		private MessageWindowManager messageWindowManager;
		
		private GameObject btnLayer, infoLayer, shopLayer;
		private GameObject messageWindowLayer;
		private GameObject hero, queen;
		private tk2dTextMesh itemText;
		private tk2dSpriteAnimator heroSA;
		private TransitionManager transitionManager;
		
		/// <summary>
		/// Values: x00 starts a step, x10 waits for StateIncrement, x11 shows a message, and 0 and
		/// 999 are idle.
		/// </summary>
		private int state;
		
		private void Start() {
			transitionManager = GameObject.Find("TransitionManager").GetComponent<TransitionManager>();
			messageWindowManager = GameObject.Find("MessageWindowManager").GetComponent<MessageWindowManager>();
			
			MasterAudio.StopMixer();
			MasterAudio.PlaySound("rpg_15_loop");
			
			btnLayer = GameObject.Find("BtnLayer");

			infoLayer = GameObject.Find("InfoLayer");
			shopLayer = GameObject.Find("ShopLayer");
			messageWindowLayer = GameObject.Find("MessageWindowLayer");
			
			itemText = GameObject.Find("ItemText").GetComponent<tk2dTextMesh>();

			hero = GameObject.Find("Hero");
			heroSA = hero.GetComponent<tk2dSpriteAnimator>();
			queen = GameObject.Find("Queen");
			queen.SetActive(GlobalData.IsSavedQueen() || GlobalData.IsWithQueen());
			
			shopLayer.SetActive(false);
			shopLayer.transform.position = new Vector3(0, 0, -5);
			infoLayer.SetActive(false);
			btnLayer.SetActive(false);
			
			// Flags are checked in order: first play, then the queen travelling with the hero,
			// then continuous play. Bringing the queen marks her saved and saves before the 600
			// dialogue.
			if (GlobalData.IsFirstPlay()) {
				state = 100;
			} else if (GlobalData.IsWithQueen()) {
				GlobalData.IsSavedQueen(true);
				Util.Save();
				state = 600;
				// A tween with no target values is used only as a 1.5 s timer; its completion
				// moves 600 to 601.
				iTween.MoveTo(gameObject, iTween.Hash("time", 1.5f, "oncomplete", "StateIncrement"));
			} else if (GlobalData.IsContinuousPlay()) {
				if (GlobalData.IsSavedQueen()) {
					state = 500;
				} else {
					state = 400;
				}
				iTween.MoveTo(gameObject, iTween.Hash("time", 1.5f, "oncomplete", "StateIncrement"));
			} else {
				if (GlobalData.IsSavedQueen()) {
					state = 300;
				} else {
					state = 200;
				}
			}
		}
		
		private void Update() {
			itemText.text = GlobalData.Sekaijunoha().ToString();
			
			UpdateEvent();
		}
		
		public void OnTapGoBtn() {
			MasterAudio.PlaySound("8BIT_RETRO_Beep_Short_Bright_mono");
			// Progress is reset before the hero leaves. LoadField runs when the 2 s timer tween
			// below completes.
			GlobalData.Init();
			
			btnLayer.SetActive(false);
			
			heroSA.Play("Front");
			iTween.MoveTo(hero, iTween.Hash("y", -1f, "time", 2.0f, "easetype", iTween.EaseType.easeOutBounce));
			iTween.MoveTo(gameObject, iTween.Hash("time", 2f, "oncomplete", "LoadField"));
		}
		
		private void LoadField() {
			MasterAudio.FadeOutAllOfSound("rpg_15_loop", 1.0f);
			MasterAudio.PlaySound("8BIT_RETRO_Movement_Effect_Dirty_loop_mono");
			transitionManager.TransitionOutAndLoadScene("Field");
		}
		
		private void ShowUI() {
			btnLayer.SetActive(true);
			infoLayer.SetActive(true);
		}
		
		private void UpdateEvent() {
			// Each x11 case sets 999 right after starting its message, so a dialogue is shown
			// once. States 400 and 500 have no cut-in: they step to 410 or 510, and Start's timer
			// makes them 411 or 511.
			switch (state) {
				case 0:
					break;
				case 100:
					CutInHero();
					state = 110;
					break;
				case 110:
					break;
				case 111:
					messageWindowManager.ShowMessage(new string[] {
						"おう「きてくれたか　ゆうしゃよ\nまっていたぞ",
						"おう「あのたたかいのあと どこに すがたをけしていたのだ？",
						"おう「・・・",
						"おう「まぁ　よい\nほんだいにはいろう",
						"おう「きみのちからをかりたい",
						"おう「ふっかつしたまおうに　ひめをさらわれた",
						"おう「やっかいなことに　やつは　かくりつのとうにいる",
						"おう「あのとうのなかでは　すべての　かくりつが５０％になるのだ",
						"おう「なみのへいしでは　とっぱは　むずかしいだろう",
						"おう「もう　わかるな？きみには　まおうをたおし　ひめをすくいだしてもらいたい",
						"おう「むろん　ほうびはとらせよう",
						"おう「・・・",
						"おう「そうか　ひきうけてくれるか",
						"おう「では　きみのかつやくに　きたいしているぞ"
						}, ShowUI);
					state = 999;
					break;
				case 200:
					CutInHero();
					state = 210;
					break;
				case 210:
					break;
				case 211:
					messageWindowManager.ShowMessage(new string[] { "おう「もどったか　ゆうしゃよ","おう「きみのかつやくに　きたいしているぞ" }, ShowUI);
					state = 999;
					break;
				case 300:
					CutInHero();
					state = 310;
					break;
				case 310:
					break;
				case 311:
					messageWindowManager.ShowMessage(new string[] { "おう「もどったか　ゆうしゃよ","おう「さらなる たかみをめざすがよい" }, ShowUI);
					state = 999;
					break;
				case 400:
					state = 410;
					break;
				case 410:
					break;
				case 411:
					messageWindowManager.ShowMessage(new string[] { "おう「なんということだ\nたてるか？","おう「かみのしずくをつかうのもいいかもな", "おう「きみのかつやくに　きたいしているぞ" }, ShowUI);
					state = 999;
					break;
				case 500:
					state = 510;
					break;
				case 510:
					break;
				case 511:
					messageWindowManager.ShowMessage(new string[] { "おう「なかなか たのしかったぞ","おう「だが　まだまだだ\nいつでも あいてになろう" }, ShowUI);
					state = 999;
					break;
				case 600:
					break;
				case 601:
					messageWindowManager.ShowMessage(new string[] {
						"おう「さすがだ　ゆうしゃよ", 
						"おう「きみなら　できるとおもっていたよ", 
						"ひめ「たすけてくれてありがとう", 
						"おう「やくそくどおり　ほうびをとらせよう\nなにが　のぞみだ？", 
						"おう「・・・", 
						"おう「ほう？\nわたしと　しょうぶしたいというのか？", 
						"おう「いいだろう　うけてたとう\nかくりつのとうに　くるがよい", 
						"おう「たのしみにしてるぞ" }, ShowUI);
					state = 999;
					break;
				case 999:
					break;
			}
		}
		
		public void OnTapShopBtn() {
			btnLayer.SetActive(false);
			messageWindowManager.ShowMessage(new string[] { "しょうにん「いらっしゃい\nながたびには「かみのしずく」がおすすめだよ！"}, ShowShopMenu);
		}
		
		private void ShowShopMenu() {
			shopLayer.SetActive(true);
		}
		
		public void BuyItem1() {
			Debug.Log ("buy item 1");
			MasterAudio.PlaySound("8BIT_RETRO_Beep_Short_Bright_mono");
			GameObject.Find("IAPManager").GetComponent<IAPManager>().Buy("nordevan.dev.hero50percent.item1");
		}
		
		public void BuyItem2() {
			Debug.Log ("buy item 2");
			MasterAudio.PlaySound("8BIT_RETRO_Beep_Short_Bright_mono");
			GameObject.Find("IAPManager").GetComponent<IAPManager>().Buy("nordevan.dev.hero50percent.item2");
		}
		
		public void BuyItem3() {
			Debug.Log ("buy item 3");
			MasterAudio.PlaySound("8BIT_RETRO_Beep_Short_Bright_mono");
			GameObject.Find("IAPManager").GetComponent<IAPManager>().Buy("nordevan.dev.hero50percent.item3");
		}

		public void CancelBuy() {
			MasterAudio.PlaySound("8BIT_RETRO_Beep_Short_Bright_mono");
			shopLayer.SetActive(false);
			btnLayer.SetActive(true);
			// An interstitial ad is shown each time the shop is closed.
			NendAdInterstitial.Instance.Show();
		}
		
		private void CutInHero() {
			// Puts the hero at its start point and moves it up to y 8 over 2 s. The 2.3 s timer
			// then advances the state after the move, for example 110 to 111.
			hero.transform.localPosition = new Vector3(5.22f, -1, 0);
			iTween.MoveTo(hero, iTween.Hash("y", 8f, "time", 2.0f, "easetype", iTween.EaseType.easeInCubic));
			iTween.MoveTo(gameObject, iTween.Hash("time", 2.3f, "oncomplete", "StateIncrement"));
		}
		
		/// <summary>
		/// Called by name from iTween's oncomplete.
		/// </summary>
		private void StateIncrement() {
			state++;
		}
	}
}
