/*
 * Runs the title screen: on start it stops all audio, loops the title music and finds the scene's
 * transition manager. The play and thanks buttons play a beep, fade the music over one second and
 * move to another scene. The share button waits, takes a screenshot and passes it to a social
 * share call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using DarkTonic.MasterAudio;


namespace nordevan.dev.hero50 {
	public class TitleManager : MonoBehaviour {
        /// <summary>
        /// Set in Start by looking up an object by name; the scene-changing tap handlers use it, so
        /// they need Start to have run first.
        /// </summary>
        TransitionManager transitionManager;
        // -------------------------------------------------------
        // Init
        // -------------------------------------------------------
        void Awake() {
        }

        // Use this for initialization
        void Start () {
            MasterAudio.StopMixer();
            MasterAudio.PlaySound( "rpg_01_loop" );
            transitionManager = GameObject.Find ("TransitionManager").GetComponent<TransitionManager>();
		}
		
		// Update is called once per frame
		void Update () {
		}
        
        public void OnTapPlayBtn()
        {
            MasterAudio.PlaySound("8BIT_RETRO_Beep_Short_Bright_mono");
            // Loads saved progress into GlobalData before the Castle scene opens; when no save
            // file exists yet, this writes a new one instead.
            Util.Load();
			MasterAudio.FadeOutAllOfSound( "rpg_01_loop", 1.0f );
            transitionManager.TransitionOutAndLoadScene("Castle");
        }

        public void OnTapSPThanksBtn()
        {
            MasterAudio.PlaySound("8BIT_RETRO_Beep_Short_Bright_mono");
			MasterAudio.FadeOutAllOfSound( "rpg_01_loop", 1.0f );
            transitionManager.TransitionOutAndLoadScene("SPThanks");
        }
        
        public void OnTapSNSBtn()
        {
            Debug.Log("SNS");
            MasterAudio.PlaySound("8BIT_RETRO_Beep_Short_Bright_mono");
            // Delays sharing by half a second so the beep can play; Invoke calls a method by name,
            // so DoShare is what starts the coroutine.
            Invoke("DoShare", 0.5f);
        }
        // SNS
        private void DoShare()
        {
            StartCoroutine( Share() );
        }

        string imagePath{
            get{
                return Application.persistentDataPath + "/image.png";
            }
        }

        private IEnumerator Share()
        {
            var text = "勇者50%\n50%を引き続けるだけ！";
            var url = "http://google.com/";

            Application.CaptureScreenshot("image.png");
            // Checks once per frame until the screenshot file exists at imagePath, then waits one
            // more frame before sharing it.
            do{
                yield return new WaitForEndOfFrame();
            }while( ! System.IO.File.Exists(imagePath) );

            yield return new WaitForEndOfFrame();
            SocialConnector.Share(text, url, imagePath );
        }

	}
}
