/*
 * Runs the result screen. It shows the luck count with a title picked by thresholds, plays music,
 * shows an interstitial ad and reveals the back button after three seconds. The share button
 * captures a screenshot and, once the file exists, passes it with text to SocialConnector.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using NendUnityPlugin.AD;

namespace nordevan.dev.hero50
{
	public class ResultManager : MonoBehaviour
	{
		
		TransitionManager transitionManager;

		GameObject backBtn;
		tk2dTextMesh countText;
		tk2dTextMesh commentText;

		int count;

		void Start()
		{
			transitionManager = GameObject.Find("TransitionManager").GetComponent<TransitionManager>();

			countText = GameObject.Find ("count").GetComponent<tk2dTextMesh>();
			commentText = GameObject.Find ("comment").GetComponent<tk2dTextMesh>();

			backBtn = GameObject.Find ("BackBtn");
			backBtn.active = false;

			count = GlobalData.LuckCount();
            countText.text = "50% × " + count + "かい";
			// The checks run from the highest threshold down, so the first match wins. For
			// example, a count of 45 fails 100, 80 and 50 and gets the 30 tier.
			if (count >= 100) {
                commentText.text = "かくりつにみりょうされしもの";
			} else if (count >= 80) {
				commentText.text = "かみがかり の ゆうしゃ";
			} else if (count >= 50) {
				commentText.text = "きせき の ゆうしゃ";
			} else if (count >= 30) {
				commentText.text = "きょううん の ゆうしゃ";
			} else if (count >= 10) {
				commentText.text = "しん の ゆうしゃ";
			} else {
				commentText.text = "ふつう の ゆうしゃ";
			}

			MasterAudio.PlaySound ("casual_02_loop");

            // Calls the plugin directly rather than going through NendAdManager.
            NendAdInterstitial.Instance.Show();

			// The back button stays hidden until this delayed call runs three seconds later.
			Invoke ("ShowBtn", 3f);
		}

		void Update()
		{
		}

		private void ShowBtn()
		{
			backBtn.active = true;
		}

		public void OnTapBackBtn()
		{
			MasterAudio.FadeOutAllOfSound ("casual_02_loop", 1f);
			MasterAudio.PlaySound ("8BIT_RETRO_Beep_Short_Bright_mono");
			transitionManager.TransitionOutAndLoadScene("Castle");
		}

		public void OnTapSNSBtn()
		{
			Debug.Log ("SNS");
			MasterAudio.PlaySound ("8BIT_RETRO_Beep_Short_Bright_mono");
			Invoke ("DoShare", 0.5f); 

		}

		private void DoShare()
		{
			StartCoroutine (Share ());
		}

		/// <summary>
		/// Must point to where CaptureScreenshot writes a bare file name on mobile, which is
		/// persistentDataPath. Otherwise the wait loop in Share never ends.
		/// </summary>
		private string imagePath {
			get { 
				return Application.persistentDataPath + "/image.png"; 
			}
		}

		IEnumerator Share ()
		{

			string text = "勇者50%\n50%を引き続けるだけ！";
			string url = "http://google.com/";

			Application.CaptureScreenshot ("image.png");

			//wait for screen to file to be written
			do {
				// The screenshot is not written immediately, so the loop checks for the file once
				// per frame. One more frame passes before sharing.
				yield return new WaitForEndOfFrame ();
			} while(!System.IO.File.Exists (imagePath));

			yield return new WaitForEndOfFrame ();

			SocialConnector.Share (text, url, imagePath);
		}

	}
}
