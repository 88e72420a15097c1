/*
 * Shows a list of text pages in a message window, one page per tap, and runs an optional callback
 * after the last page is dismissed. Start must run before ShowMessage, because Start finds the
 * window and text objects and hides the window.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace nordevan.dev.hero50
{
	public class MessageWindowManager : MonoBehaviour
	{

		public delegate void OnComplete();

        GameObject messageWindowLayer;

        tk2dTextMesh messageWindow;

		OnComplete callbacks;

		string[] message;
		int index;

		void Start()
		{
            messageWindow = GameObject.Find("MessageWindowText").GetComponent<tk2dTextMesh>();
			messageWindowLayer = GameObject.Find("MessageWindowLayer");
			messageWindowLayer.SetActive (false);
		}

		public void ShowMessage(string[] msg, OnComplete callback = null){
			index = 0;
			message = msg;
			messageWindowLayer.SetActive (true);
			messageWindow.text = message [index];

			MasterAudio.PlaySound ("8BIT_RETRO_Beep_Short_Bright_mono");

			// Clearing first means only the newest callback runs, and passing a null callback
			// leaves none.
			if (callbacks != null) {
				callbacks = null;
			}
			callbacks += callback;
		}

		public void OnTapMessageWindow(){

			MasterAudio.PlaySound ("8BIT_RETRO_Beep_Short_Bright_mono");

			index++;
			// With two pages, the second tap makes index 2, which equals Length, so the window
			// hides and the callback fires.
			if (message.Length <= index) {
				HideMessage ();
				if (callbacks != null) {
					callbacks ();
				}
			} else {
				messageWindow.text = message [index];
			}
		}

		private void HideMessage(){
			messageWindowLayer.SetActive (false);
		}


	}
}
