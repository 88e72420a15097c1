/*
 * Runs a turn-based boss fight as a chain of callbacks. BattleStart picks the boss sprite, HP and
 * name for the current floor and shows an intro message, and that message's callback OnTurnStart
 * enables the command buttons. Each tap goes through random draws from Util.DrawJoker into hit,
 * miss, dodge or damage branches. Each branch is passed to MessageWindowManager.ShowMessage as the
 * continuation to run once its text is done. heroHp is a single hit point: losing it leads to the
 * Sekaijunoha prompt, the result fader or the revenge events, and bossHp below 1 ends the battle
 * through DungeonManager.EndBattle.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions.Screen;

namespace nordevan.dev.hero50
{
	public class BattleManager : MonoBehaviour {
	
		/// <summary>
		/// Shaken by OnDamage and DevilEvent4.
		/// </summary>
		private GameObject camera;
		private DungeonManager dungeonManager;
		
		private MessageWindowManager messageWindowManager;
		
		private GameObject bossSprite;
		private GameObject bossSprite1, bossSprite2, bossSprite3, bossSprite4, bossSprite5, bossSprite6;
		/// <summary>
		/// Sprite component of the active boss, set in BattleStart. Blink fades its alpha.
		/// </summary>
		private tk2dSprite bossTk2dSprite;
		private tk2dTextMesh bossName;
		
		/// <summary>
		/// Kept at 0 or 1: set to 1 by BattleStart, UseSekaijunoha and AngelEvent2, and lowered by
		/// Damage. OnTapCommand1 and OnTapCommand2 read it to decide whether btn1 and btn2 mean an
		/// attack or the use/don't-use choice.
		/// </summary>
		private int heroHp = 0;
		private int bossHp = 0;

		private GameObject btn1, btn2, btn3;
		private tk2dTextMesh btnText1, btnText2, btnText3;
		
		private tk2dTextMesh statusWindowText1, statusWindowText2;
		
		private GameObject shopLayer, statusWindowLayer;
		
		private TransitionManager transitionManager;
		
		/// <summary>
		/// Only changes the hit message in BlinkLoopCount. A normal hit does 1 damage either way
		/// through OnAttack2's default.
		/// </summary>
		private bool isCriticalHit = false;
		private string bossNameStr;
		
		private WipeScreen resultFader;
		private WipeScreen judgementFader;
		
		private GameObject judgementHitArea;
		/// <summary>
		/// Taps left in the current judgement, set in onTapCommand3 and counted down in
		/// onTapJudgementHitArea.
		/// </summary>
		private int judgementCount;
		private int judgementDamage;
		/// <summary>
		/// True from the first judgement tap until the damage is applied. While it is set, btn3 is
		/// routed to onTapJudgementHitArea and BlinkLoopCount applies judgementDamage.
		/// </summary>
		private bool isJudgement;
		
		/// <summary>
		/// Counts completed blink tween loops; reset to 0 by Blink.
		/// </summary>
		private int loopNum;
		
		private void Start() {
			camera = GameObject.Find("tk2dCamera");
			transitionManager = GameObject.Find("TransitionManager").GetComponent<TransitionManager>();
			dungeonManager = GameObject.Find("DungeonManager").GetComponent<DungeonManager>();
			
			messageWindowManager = GameObject.Find("MessageWindowManager").GetComponent<MessageWindowManager>();
			
			statusWindowText1 = GameObject.Find("StatusWindowText1").GetComponent<tk2dTextMesh>();

			bossSprite1 = GameObject.Find("BossSprite1");
			bossSprite1.SetActive (false);
			bossSprite2 = GameObject.Find("BossSprite2");
			bossSprite2.SetActive(false);
			bossSprite3 = GameObject.Find("BossSprite3");
			bossSprite3.SetActive(false);
			bossSprite4 = GameObject.Find("BossSprite4");
			bossSprite4.SetActive(false);
			bossSprite5 = GameObject.Find("BossSprite5");
			bossSprite5.SetActive(false);
			bossSprite6 = GameObject.Find("BossSprite6");
			bossSprite6.SetActive(false);
			
			resultFader = GameObject.Find("ResultFader").GetComponent<WipeScreen>();
			judgementFader = GameObject.Find("JudgementFader").GetComponent<WipeScreen>();
			
			btn1 = GameObject.Find("Btn1");
			btnText1 = GameObject.Find("BtnText1").GetComponent<tk2dTextMesh>();
			btn1.SetActive(false);
			
			btn2 = GameObject.Find("Btn2");
			btnText2 = GameObject.Find("BtnText2").GetComponent<tk2dTextMesh>();
			btn2.SetActive(false);
			
			btn3 = GameObject.Find("Btn3");
			btnText3 = GameObject.Find("BtnText3").GetComponent<tk2dTextMesh>();
			btn3.SetActive(false);
			
			shopLayer = GameObject.Find("ShopLayer");
			// The shop is moved to z = -5 before it is hidden, so it has that depth whenever
			// DevilEvent2 shows it.
			shopLayer.transform.position = new Vector3(0, 0, -5);
			shopLayer.SetActive(false);
			
			statusWindowLayer = GameObject.Find("StatusWindow");
			
			judgementCount = 0;
			judgementHitArea = GameObject.Find("JudgementHitArea");
			judgementHitArea.active = false;
			
			statusWindowText1.text = "ゆうしゃ\nHP " + GlobalData.hp + "\nJP " + GlobalData.jp + "\nLV  99";
		}

		private void Update() {
			// Rebuilt every frame, so any change to GlobalData.hp or jp elsewhere shows without an
			// explicit refresh.
			statusWindowText1.text = "ゆうしゃ\nHP " + GlobalData.hp + "\nJP " + GlobalData.jp + "\nLV  99";
		}
		
		public void BattleStart() {
			// set battle bgm
			MasterAudio.PlaySound("boss_battle_01_loop");
			
			// set boss sprite
			bossSprite1.SetActive (false);
			bossSprite2.SetActive(false);
			bossSprite3.SetActive(false);
			bossSprite4.SetActive(false);
			bossSprite5.SetActive(false);
			bossSprite6.SetActive(false);

			// With the queen saved, floor 6 is always used, so the sixth sprite, HP and name are
			// chosen.
			if (GlobalData.IsSavedQueen()) {
				// force last floor
				GlobalData.Floor(6);
			}
			
			// A floor outside 1 to 6 matches no case and leaves bossSprite as it was.
			switch (GlobalData.Floor()) {
				case 1:
					bossSprite = bossSprite1;
					break;
				case 2:
					bossSprite = bossSprite2;
					break;
				case 3:
					bossSprite = bossSprite3;
					break;
				case 4:
					bossSprite = bossSprite4;
					break;
				case 5:
					bossSprite = bossSprite5;
					break;
				case 6:
					bossSprite = bossSprite6;
					break;
			}
			bossSprite.SetActive(true);
			
			// set status
			heroHp = 1;
			bossTk2dSprite = bossSprite.GetComponent<tk2dSprite>();
			// Boss tables are indexed by floor minus one; floor 3 reads index 2.
			bossHp = GlobalData.BossHp[GlobalData.Floor() - 1];
			
			bossNameStr = GlobalData.BossName[GlobalData.Floor() - 1];
			// The command buttons appear only after this intro message finishes and calls
			// OnTurnStart.
			messageWindowManager.ShowMessage(new string[] { bossNameStr + " があらわれた" }, OnTurnStart);

			btn1.SetActive(false);
			btn2.SetActive(false);
		}
		
		public void BattleEnd() {
			MasterAudio.StopMixer();
			dungeonManager.EndBattle();
		}
		
		private void OnTurnStart() {
			// jp of exactly 999, which UseSekaijunoha sets, shows only the judgement button.
			// Otherwise only the two attacks show, and both lead to the same DecidedCommand.
			btn1.SetActive(GlobalData.jp != 999);
			btnText1.text = "しょう こうげき";
			btn2.SetActive(GlobalData.jp != 999);
			btnText2.text = "だい こうげき";
			btn3.SetActive(GlobalData.jp == 999);
			btnText3.text = "ジャッジメント";
			
			// Per-turn flags are cleared here, so every path back to OnTurnStart starts a turn
			// fresh.
			isCriticalHit = false;
			isJudgement = false;
		}
		
		/// <summary>
		/// btn1 and btn2 are reused. With heroHp at 1 they attack; after Damage drops heroHp to 0,
		/// CheckWill relabels them as the use/don't-use choice.
		/// </summary>
		public void OnTapCommand1() {
			if (heroHp > 0) {
				DecidedCommand();
			} else {
				UseSekaijunoha();
			}
		}
			
		public void OnTapCommand2() {
			if (heroHp > 0) {
				DecidedCommand();
			} else {
				NotUseSekaijunoha();
			}
		}
		
		/// <summary>
		/// The first tap spends all JP and sets the tap count: 10 or 20 when the queen is saved,
		/// otherwise 5 or 10, chosen by a draw. Taps while isJudgement is set go to
		/// onTapJudgementHitArea instead.
		/// </summary>
		public void onTapCommand3() {
			if (isJudgement) {
				onTapJudgementHitArea();
			} else {
				GlobalData.jp = 0;
				if (GlobalData.IsSavedQueen()) {
					judgementCount = Util.DrawJoker(false) ? 10 : 20;
				} else {
					judgementCount = Util.DrawJoker(false) ? 5 : 10;
				}
				judgementDamage = 0;
				isJudgement = true;
				// Hidden until the message ends; StartJudgement then shows it again with a new
				// label.
				btn3.active = false;
				messageWindowManager.ShowMessage(new string[] { "ゆうしゃに　けんしんのたましいがやどる", "いっきにまあいをつめた！" }, StartJudgement);
			}
		}
		
		private void StartJudgement() {
			judgementHitArea.active = true;
			btnText3.text = "きりかかる";
			btn3.active = true;
		}
		
		/// <summary>
		/// Each tap uses one count, and a successful draw adds a point of damage and starts the
		/// fader flash. At zero the inputs are hidden and damage is raised to at least 1, so 5 taps
		/// with no hits still deal 1. EndJudgement then runs 0.5 s later through Invoke by name.
		/// </summary>
		public void onTapJudgementHitArea() {
			judgementCount--;
			
			if (Util.DrawJoker(false, true)) {
				judgementDamage++;
				MasterAudio.PlaySound("SWORD_Whoosh_Hit_Armor_Hard_RR8_mono");
				judgementFader.TransitionOut();
			} else {
				MasterAudio.PlaySound("SWORD_Whoosh_Hit_Armor_Hard_RR6_mono");
			}
			
			if (judgementCount < 1) {
				judgementHitArea.active = false;
				btn3.active = false;
				if (judgementDamage < 1) {
					judgementDamage = 1;
				}
				Invoke("EndJudgement", 0.5f);
			}
		}

		/// <summary>
		/// Brings the judgement fader back in, reversing the flash started by a landed hit.
		/// </summary>
		public void OnCompletedJudgementFader() {
			judgementFader.TransitionIn();
		}
		
		/// <summary>
		/// isJudgement is still true here, so the blink sequence ends in OnAttack2 with
		/// judgementDamage rather than the hit message.
		/// </summary>
		public void EndJudgement() {
			// boss damage
			Blink();
		}
		
		/// <summary>
		/// The chosen command does not affect the outcome. The first draw gives the hero's attack;
		/// otherwise a second draw decides between the boss missing (Dodge) and the boss hitting
		/// (OnDamage).
		/// </summary>
		private void DecidedCommand() {
			btn1.SetActive(false);
			btn2.SetActive(false);
			
			// boss action
			if (Util.DrawJoker(false, true)) {
				// boss attack
				Attack();
				
			} else {
				if (Util.DrawJoker(false, true)) {
					// boss attack miss
					messageWindowManager.ShowMessage(new string[] { bossNameStr + "　のこうげき" },Dodge);
					
				} else {
					// hero damage
					messageWindowManager.ShowMessage(new string[] { bossNameStr + "　のこうげき" },OnDamage);
				}
			}
		}
		
		/// <summary>
		/// One draw decides whether the hero counterattacks, and a second decides whether that
		/// counter hits. A counter hit goes through Blink with isCriticalHit still false from
		/// OnTurnStart.
		/// </summary>
		private void Dodge() {
			MasterAudio.PlaySound("8BIT_RETRO_Coin_Collect_Two_Note_Bright_Fast_mono");
			if (Util.DrawJoker(false, true)) {
				// hero strike back
				if (Util.DrawJoker(false, true)) {
					messageWindowManager.ShowMessage(new string[] { "ゆうしゃは　かいひした！", "ゆうしゃの　はんげき！" },Blink);
				} else {
					messageWindowManager.ShowMessage(new string[] { "ゆうしゃは　かいひした！", "ゆうしゃの　はんげき！" },Miss);
				}
			} else {
				messageWindowManager.ShowMessage(new string[] { "ゆうしゃは　かいひした！" }, OnTurnStart);
			}
		}
		
		private void Attack() {
			if (Util.DrawJoker(false, true)) {
				// A separate draw only chooses the critical message text.
				isCriticalHit = Util.DrawJoker(false, true);
				messageWindowManager.ShowMessage(new string[] { "ゆうしゃの　こうげき" },Blink);
			} else {
				messageWindowManager.ShowMessage(new string[] { "ゆうしゃの　こうげき" },Miss);
			}
		}

		private void Miss() {
			MasterAudio.PlaySound("8BIT_RETRO_Coin_Collect_Two_Note_Bright_Fast_mono");
			messageWindowManager.ShowMessage(new string[] { "ミス" },OnTurnStart);
		}
		
		/// <summary>
		/// Fades the boss alpha from 1 to 0 and back in a ping-pong over 0.05 s. Each completed
		/// loop calls BlinkLoopCount by name on this object.
		/// </summary>
		private void Blink() {
			MasterAudio.PlaySound("8BIT_RETRO_Explosion_Short_Dirty_mono");

			loopNum = 0;
			
			iTween.ValueTo(gameObject,iTween.Hash(
				"from", 1,
				"to", 0,
				"time", 0.05f,
				"looptype", "pingpong",
				"onupdate", "BlinkValueChange",
				"oncomplete", "BlinkLoopCount",
				"oncompletetarget", gameObject
			));
		}
		
		private void BlinkValueChange(float value) {
			bossTk2dSprite.color = new Color(1, 1, 1, value);
		}
		
		/// <summary>
		/// On the fifth completion (loopNum 5) tweening stops and full alpha is restored before the
		/// damage step runs.
		/// </summary>
		private void BlinkLoopCount() {
			loopNum++;
			if (loopNum > 4) {
				iTween.Stop();
				bossTk2dSprite.color = new Color(1, 1, 1, 1);
				if (isJudgement) {
					OnAttack2(judgementDamage);
					// OnTurnStart also clears this flag; this reset covers the path through
					// OnDefeated.
					isJudgement = false;
				} else {
					messageWindowManager.ShowMessage(new string[] { isCriticalHit? "クリティカルヒット！" : "ヒット" }, OnAttack1);
				}
			}
		}
		
		private void OnAttack1() {
			OnAttack2();
		}
		
		/// <summary>
		/// Defaults to 1 damage. While the queen is saved, bossHp is never reduced, so the boss
		/// falls only if its table HP is already below 1.
		/// </summary>
		private void OnAttack2(int damage = 1) {
			if (!GlobalData.IsSavedQueen()) {
				bossHp -= damage;
			}
			
			if (bossHp < 1) {
				OnDefeated();
			} else {
				OnTurnStart();
			}
		}
		
		/// <summary>
		/// The message text is fixed; the state changes happen in Damage. The camera shake runs
		/// alongside the message.
		/// </summary>
		private void OnDamage() {
			MasterAudio.PlaySound("8BIT_RETRO_Explosion_Short_Dirty_mono");
			messageWindowManager.ShowMessage(new string[] { "ゆうしゃは　９９９のダメージをうけた" },Damage);	
			
			iTween.ShakePosition(camera, iTween.Hash("x", 0.6f, "y", 0.6f, "time", 0.5f));
		}
		
		/// <summary>
		/// Drops heroHp to 0, which makes btn1 and btn2 act as the item choice. It also zeroes
		/// GlobalData.hp and turns the status text red.
		/// </summary>
		private void Damage() {
			heroHp--;
			
			MasterAudio.FadeOutAllOfSound("boss_battle_01_loop", 1.0f);
			
			GlobalData.hp = 0;
			statusWindowText1.color = new Color(1, 0, 0);

			messageWindowManager.ShowMessage(new string[] { "いしきが　とおのく" },CheckSekaijunoha);
		}
		
		/// <summary>
		/// Without any Sekaijunoha left, the result fader starts instead of the prompt.
		/// </summary>
		private void CheckSekaijunoha() {
			if (GlobalData.Sekaijunoha() > 0) {
				messageWindowManager.ShowMessage(new string[] { "かみのしずくを　つかいますか？" },CheckWill);
			} else {
				resultFader.TransitionOut();
			}
		}
		
		/// <summary>
		/// The yes/no labels work because heroHp is 0 at both callers, here and DevilEvent3, so the
		/// tap handlers route to UseSekaijunoha or NotUseSekaijunoha.
		/// </summary>
		private void CheckWill() {
			btn1.SetActive(true);
			btnText1.text = "つかう";
			btn2.SetActive(true);
			btnText2.text = "つかわない";
		}
		
		private void UseSekaijunoha() {
			btn1.SetActive(false);
			btn2.SetActive(false);

			GlobalData.UseSekaijunoha();
				
			MasterAudio.PlaySound("MAGIC_SPELL_Metallic_Rain_Up_Subtle_stereo");
			heroHp = 1;
			// jp 999 makes OnTurnStart offer only the judgement command.
			GlobalData.hp = 999;
			GlobalData.jp = 999;
			statusWindowText1.color = new Color(1, 1, 1);

			messageWindowManager.ShowMessage(new string[] { "ぜんしんに　ちからが　みなぎる！" }, Used);
		}
		
		private void Used() {
			// set battle bgm
			MasterAudio.StopMixer();
			// The second argument plays the loop at half volume.
			MasterAudio.PlaySound("boss_battle_01_loop", 0.5f);
			
			OnTurnStart();
		}

		private void NotUseSekaijunoha() {
			btn1.SetActive(false);
			btn2.SetActive(false);
			
			GameOver();
		}
		
		// revenge event
		public void RevengeChance() {
			if (Util.DrawJoker()) {
				if (Util.DrawJoker()) {
					Invoke("AngelEvent1", 2);
				} else {
					Invoke("DevilEvent1", 2);
				}
			} else {
				GameOver();
			}
		}
		
		private void AngelEvent1() {
			MasterAudio.PlaySound("BLASTER_Complex_Fire_Trigger_Digital_Discharge_stereo");
			// Brings back the screen that CheckSekaijunoha faded out.
			resultFader.TransitionIn();
			messageWindowManager.ShowMessage(new string[] { "てんし「まだ たたかいは　おわっていません！",
			                        "てんし「あなたに　だいてんしの　ごかごがありますように"},AngelEvent2);
		}
		
		/// <summary>
		/// Restores heroHp and hp but not jp, so the turn offers whichever buttons the current jp
		/// selects.
		/// </summary>
		private void AngelEvent2() {
			heroHp = 1;
			GlobalData.hp = 999;
			
			MasterAudio.PlaySound("MAGIC_SPELL_Metallic_Rain_Up_Subtle_stereo");
			statusWindowText1.color = new Color(1, 1, 1);
			
			messageWindowManager.ShowMessage(new string[] { "ぜんしんに　ちからが　みなぎる！" }, AngelEvent3);
		}
		
		private void AngelEvent3() {
			MasterAudio.StopMixer();
			MasterAudio.PlaySound("boss_battle_01_loop");

			OnTurnStart();
		}
		
		private void DevilEvent1() {
			MasterAudio.PlaySound("BLASTER_Complex_Fire_Trigger_Digital_Discharge_stereo");
			resultFader.TransitionIn();
			messageWindowManager.ShowMessage(new string[] { "あくま「クックックッ　おしかったな\nあとちょっとで　たおせたかもしれないのにな",
				"あくま「さて　とりひきといこうか"},DevilEvent2);
		}

		private void DevilEvent2() {
			// Swaps the status window for the shop. The buttons there call BuyItem1 to BuyItem3.
			statusWindowLayer.SetActive(false);
			shopLayer.SetActive(true);
		}
		
		/// <summary>
		/// Closes the shop. With any Sekaijunoha the hero is offered its use through CheckWill;
		/// otherwise the game ends after DevilEvent4.
		/// </summary>
		private void DevilEvent3() {
			shopLayer.SetActive(false);
			statusWindowLayer.SetActive(true);
			
			if (GlobalData.Sekaijunoha() > 0) {
				messageWindowManager.ShowMessage(new string[] { "あくま「さっそく　つかうのか？" }, CheckWill);
			} else {
				messageWindowManager.ShowMessage(new string[] { "あくま「つまらない　やつだな\nじごくに　おちるがいい！" }, DevilEvent4);
			}
		}
		
		private void DevilEvent4() {
			iTween.ShakePosition(camera, iTween.Hash("x", 0.6f, "y", 0.6f, "time", 0.5f));
			GameOver();
		}

		public void GameOver() {
			GoToResult();
		}
		
		private void OnDefeated() {
			bossSprite.SetActive(false);
			
			MasterAudio.StopMixer();
			MasterAudio.PlaySound("jingle_positive_004");

			messageWindowManager.ShowMessage(new string[] { bossNameStr + "　をたおした"}, BattleEnd);
		}

		/// <summary>
		/// Updates the play flags and saves before stopping audio and loading the Result scene.
		/// </summary>
		private void GoToResult() {
			GlobalData.IsFirstPlay(false);
			GlobalData.IsContinuousPlay(true);
			
			Util.Save();

			MasterAudio.StopMixer();
			transitionManager.TransitionOutAndLoadScene("Result");
		}
		
		/// <summary>
		/// Looks up IAPManager by name on each tap and passes it a product id.
		/// </summary>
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
	}
}
