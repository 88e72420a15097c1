/*
 * Runs a dungeon sequence as an integer state machine polled every frame in Update. Each boss
 * block (0, 100, 200, 300, 400, 500) activates its boss, slides the hero in, shows dialogue, runs
 * a battle, blinks the boss away, slides the hero out and fades to the next floor. Waiting cases
 * do nothing; iTween timers, message-window callbacks and the public FadeOutComplete,
 * TransitionOutComplete and EndBattle advance the shared state field. Each of these callbacks must
 * fire once per step, because an extra call skips a case.
 */
using UnityEngine;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions.Screen;

namespace nordevan.dev.hero50 {
public class DungeonManager : MonoBehaviour {
	
	TransitionManager transitionManager;
	WipeScreen ws;
	FadeScreen fs;
	BattleManager battleManager;
	MessageWindowManager messageWindowManager;
	GameObject infoLayer;
	GameObject battleLayer;
	GameObject charaLayer;
	tk2dTextMesh itemText;
	GameObject hero;
	GameObject queen;
	GameObject boss1, boss2, boss3, boss4, boss5, boss6;
	tk2dSprite bossTk2dSprite;
	tk2dSpriteAnimator heroSA;
	/// <summary>
	/// The hundreds digit selects the boss block and the low digits the step. For example, 0 goes
	/// to 10, then after the cut-in 11 shows dialogue and moves to 12, its close gives 13 which
	/// starts the battle at 14, EndBattle gives 15, the blink gives 17, and ChangeFloor gives 19,
	/// which jumps to 100.
	/// </summary>
	int state;
	/// <summary>
	/// Counts BlinkLoopCount calls for the current blink.
	/// </summary>
	int loopNum;
	
	void Start () {
		DarkTonic.MasterAudio.MasterAudio.StopMixer();
		
		transitionManager = GameObject.Find("TransitionManager").GetComponent<TransitionManager>();
		ws = GameObject.Find ("Wipe").GetComponent<WipeScreen>();
		fs = GameObject.Find("Fader").GetComponent<FadeScreen>();
		battleManager = GameObject.Find("BattleLayer").GetComponent<BattleManager>();
		messageWindowManager = GameObject.Find("MessageWindowManager").GetComponent<MessageWindowManager>();
		hero = GameObject.Find("Hero");
		heroSA = hero.GetComponent<tk2dSpriteAnimator>();
		queen = GameObject.Find ("Queen");
		// Each boss and the queen start hidden so only the current block's characters appear.
		queen.SetActive(false);
		boss1 = GameObject.Find("Boss1");
		boss1.SetActive (false);
		boss2 = GameObject.Find("Boss2");
		boss2.SetActive (false);
		boss3 = GameObject.Find("Boss3");
		boss3.SetActive (false);
		boss4 = GameObject.Find("Boss4");
		boss4.SetActive (false);
		boss5 = GameObject.Find("Boss5");
		boss5.SetActive (false);
		boss6 = GameObject.Find("Boss6");
		boss6.SetActive (false);
		infoLayer = GameObject.Find("InfoLayer");
		itemText = GameObject.Find("ItemText").GetComponent<tk2dTextMesh>();
		battleLayer = GameObject.Find("BattleLayer");
		battleLayer.transform.position = new Vector3(0, 0, -3);
		battleLayer.SetActive(false);
		charaLayer = GameObject.Find("CharaLayer");
		// When the queen is already saved, the sequence starts at the final block instead of the
		// first boss.
		if (GlobalData.IsSavedQueen()) {
			state = 500;
		}
	}
	
	void Update () {
		// The item counter is rewritten every frame, whatever the state.
		itemText.text = GlobalData.Sekaijunoha().ToString();
		
		switch (state) {
			case 0:
				DarkTonic.MasterAudio.MasterAudio.PlaySound("horror_03_loop");
				boss1.SetActive(true);
				bossTk2dSprite = boss1.GetComponent<tk2dSprite>();
				CutInHero();
				state = 10;
				break;
			case 10:
				break;
			case 11:
				messageWindowManager.ShowMessage(new string[] {"？？？？「グルルル・・・　にんげん　とおさない"}, StateIncrement);
				state++;
				break;
			case 12:
				break;
			case 13:
				StartBattle();
				state++;
				break;
			case 14:
				break;
			case 15:
				messageWindowManager.ShowMessage(new string[] {"しれん１「グルルル・・・　おれ　まけた\nにんげん　ここ　とおる"}, Blink);
				state++;
				break;
			case 16:
				break;
			case 17:
				CutOutHero();
				boss1.SetActive(false);
				state = 18;
				break;
			case 18:
				break;
			case 19:
				state = 100;
				break;
			
			// BOSS 2
			case 100:
				boss2.SetActive(true);
				bossTk2dSprite = boss2.GetComponent<tk2dSprite>();
				CutInHero();
				state = 110;
				break;
			case 110:
				break;
			case 111:
				messageWindowManager.ShowMessage(new string[] {"？？？？「あら　あいつ　しんじゃったのね\nきっと　みっともない　さいごだったのでしょうね",
						"？？？？「あなたは　うつくしく　ちりなさい\nてつだってあげるわ"}, StateIncrement);
				state++;
				break;
			case 112:
				break;
			case 113:
				StartBattle();
				state++;
				break;
			case 114:
				break;
			case 115:
				messageWindowManager.ShowMessage(new string[] {"しれん２「い、いやよ　しにたくない・・・\nたす・・け・"}, Blink);
				state++;
				break;
			case 116:
				break;
			case 117:
				CutOutHero();
				boss2.SetActive(false);
				state = 118;
				break;
			case 118:
				break;
			case 119:
				state = 200;
				break;
			
			// BOSS 3
			case 200:
				boss3.SetActive(true);
				bossTk2dSprite = boss3.GetComponent<tk2dSprite>();
				CutInHero();
				state = 210;
				break;
			case 210:
				break;
			case 211:
				messageWindowManager.ShowMessage(new string[] {"？？？？「・・・・",
						"？？？？「・・・わがけんの　ちから　おもいしれ"}, StateIncrement);
				state++;
				break;
			case 212:
				break;
			case 213:
				StartBattle();
				state++;
				break;
			case 214:
				break;
			case 215:
				messageWindowManager.ShowMessage(new string[] {"しれん３「やっと　このけんの　のろいから　かいほうされる　れいをいうぞ"}, Blink);
				state++;
				break;
			case 216:
				break;
			case 217:
				CutOutHero();
				boss3.SetActive(false);
				state = 218;
				break;
			case 218:
				break;
			case 219:
				state = 300;
				break;
			
			// BOSS 4
			case 300:
				boss4.SetActive(true);
				bossTk2dSprite = boss4.GetComponent<tk2dSprite>();
				CutInHero();
				state = 310;
				break;
			case 310:
				break;
			case 311:
				messageWindowManager.ShowMessage(new string[] {
					"？？？？「にんげんよ　おとなしく　かえるがよい",
					"？？？？「・・・",
					"？？？？「・・・ひかぬか",
					"？？？？「なにをもとめて　たたかう？\nたたかいのなかで　そのこたえを　きかせてもらおう"
						}, StateIncrement);
				state++;
				break;
			case 312:
				break;
			case 313:
				StartBattle();
				state++;
				break;
			case 314:
				break;
			case 315:
				messageWindowManager.ShowMessage(new string[] {
					"しれん４「もしかしたら　おまえなら・・・",
					"さらばだ　つよきものよ"}, Blink);
				state++;
				break;
			case 316:
				break;
			case 317:
				CutOutHero();
				boss4.SetActive(false);
				state = 318;
				break;
			case 318:
				break;
			case 319:
				state = 400;
				break;
			// BOSS 5
			case 400:
				boss5.SetActive(true);
				bossTk2dSprite = boss5.GetComponent<tk2dSprite>();
				// The queen is shown beside the fifth boss only while she has not been saved.
				queen.SetActive(!GlobalData.IsSavedQueen());
				CutInHero();
				state = 410;
				break;
			case 410:
				break;
			case 411:
				messageWindowManager.ShowMessage(new string[] {"まおう「ここまで　たどりつくものが　いるとは",
					"まおう「われは　なんびゃくねんと　ねむっていた\nさらなる　ちからが　ひつようだ",
					"まおう「おまえも　わがまりょくの　かてとなるがいい！"}, StateIncrement);
				state++;
				break;
			case 412:
				break;
			case 413:
				StartBattle();
				state++;
				break;
			case 414:
				break;
			case 415:
				messageWindowManager.ShowMessage(new string[] {"まおう「み、みとめよう　おまえはつよい",
					"まおう「われは　いずれ　よみがえる\nそのときが　せかいのおわりだ",
					"まおう「ハーハッハッハッ"}, Blink);
				state++;
				break;
			case 416:
				break;
			case 417:
				boss5.SetActive(false);
				// If the queen is already saved, the normal cut-out and floor change continue to
				// 419. Otherwise the rescue dialogue ends in GoToResult, and state stays at 418
				// because nothing increments it.
				if (GlobalData.IsSavedQueen()) {
					CutOutHero();
				} else {
					GlobalData.IsWithQueen(true);
					messageWindowManager.ShowMessage(new string[] {"ひめ「たすけてくれて　ありがとう",
					"ひめ「これで　やっと　おいしいごはんが　たべられるわ",
					"ひめ「はやく　おしろまで　おくってちょうだい"}, GoToResult);
				}
				state = 418;
				break;
			case 418:
				break;
			case 419:
				state = 500;
				break;
			// BOSS 6
			case 500:
				boss6.SetActive(true);
				bossTk2dSprite = boss6.GetComponent<tk2dSprite>();
				CutInHero();
				state = 510;
				break;
			case 510:
				break;
			case 511:
				messageWindowManager.ShowMessage(new string[] {"おう「まっていたぞ　じゅんびはいいな？",
					"おう「ぜんりょくで　かかってこい！"}, StateIncrement);
				state++;
				break;
			case 512:
				break;
			case 513:
				StartBattle();
				state++;
				break;
			case 514:
				break;
			}
	}

	void StateIncrement() {
		state++;
	}

	void Blink() {
		loopNum = 0;
		// Pings the alpha between 1 and 0 every 0.05 s. BlinkValueChange applies each value, and
		// BlinkLoopCount receives the completions.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.05f, "looptype", "pingpong", "onupdate", "BlinkValueChange", "oncomplete", "BlinkLoopCount", "oncompletetarget", gameObject));
	}

	void BlinkValueChange(float value) {
		// Only alpha changes, so the boss's tint is replaced with white.
		bossTk2dSprite.color = new Color(1, 1, 1, value);
	}

	/// <summary>
	/// After the fifth call (loopNum reaches 5), the blink stops and the sequence advances, for
	/// example from 16 to 17.
	/// </summary>
	void BlinkLoopCount() {
		loopNum++;
		if (loopNum > 4) {
			// The parameterless Stop halts every running iTween, not only the blink.
			iTween.Stop ();
			StateIncrement();
		}
	}

	void CutInHero() {
		// Resets the hero to the entry point so each floor's cut-in starts from the same place.
		hero.transform.localPosition = new Vector3(5.22f, -1.0f, 0.0f);
		iTween.MoveTo (hero, iTween.Hash("y", 8.0f, "time", 2.0f, "easetype", iTween.EaseType.linear));
		// A tween on this object with no target value acts as a 2.3 s timer, so StateIncrement
		// fires 0.3 s after the hero's 2 s move ends.
		iTween.MoveTo(this.gameObject, iTween.Hash("time", 2.3f, "oncomplete", "StateIncrement"));
	}

	void CutOutHero() {
		iTween.MoveTo (hero, iTween.Hash("y", 20.0f, "time", 2.0f, "easetype", iTween.EaseType.linear));
		// The 1.8 s timer starts the fade before the hero's 2 s exit move finishes.
		iTween.MoveTo(this.gameObject, iTween.Hash("time", 1.8f, "oncomplete", "FadeOut"));
	}

	void FadeOut() {
		fs.TransitionOut();
	}

	public void FadeOutComplete() {
		// The floor change happens while the screen is faded out, and then it fades back in.
		ChangeFloor();
		fs.TransitionIn();
	}

	void ChangeFloor() {
		DarkTonic.MasterAudio.MasterAudio.PlaySound("8BIT_RETRO_Movement_Effect_Dirty_loop_mono");
		// Bumps the floor and moves from the waiting state, for example 18 to 19, to the hop into
		// the next block.
		GlobalData.Floor(GlobalData.Floor() + 1);
		state++;
	}

	void GoToResult() {
		// Clears the first-play flag before saving so the saved data records it.
		GlobalData.IsFirstPlay(false);
		Util.Save();
		transitionManager.TransitionOutAndLoadScene("Result");
		DarkTonic.MasterAudio.MasterAudio.StopMixer();
	}

	void StartBattle() {
		// Battle setup waits for TransitionOutComplete, which runs after the wipe covers the
		// screen.
		ws.TransitionOut();
		DarkTonic.MasterAudio.MasterAudio.StopMixer();
		DarkTonic.MasterAudio.MasterAudio.PlaySound("8BIT_RETRO_Train_Steam_loop_mono");
	}
	
	public void TransitionOutComplete() {
		// The battle layer replaces the character layer before BattleStart, and then the wipe
		// reveals it.
		battleLayer.SetActive(true);
		charaLayer.SetActive(false);
		battleManager.BattleStart();
		ws.TransitionIn();
	}
	
	public void EndBattle() {
		DarkTonic.MasterAudio.MasterAudio.PlaySound("horror_03_loop");
		battleLayer.SetActive(false);
		charaLayer.SetActive(true);
		// Moves from the in-battle wait (x14) to the defeat dialogue (x15).
		StateIncrement();
	}
	
}
}
