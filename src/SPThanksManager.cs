/*
 * Plays the thanks screen's music when the scene opens. The back button fades that music out over
 * one second, plays a tap sound and transitions to the Title scene.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;

namespace nordevan.dev.hero50
{
	public class SPThanksManager : MonoBehaviour
	{
		
		TransitionManager transitionManager;

		void Start()
		{
			transitionManager = GameObject.Find("TransitionManager").GetComponent<TransitionManager>();
			MasterAudio.PlaySound ("casual_02_loop");
		}

		void Update()
		{
		}

		public void OnTapBackBtn()
		{
			MasterAudio.FadeOutAllOfSound ("casual_02_loop", 1f);
			MasterAudio.PlaySound ("8BIT_RETRO_Beep_Short_Bright_mono");
			transitionManager.TransitionOutAndLoadScene("Title");
		}
	}
}
