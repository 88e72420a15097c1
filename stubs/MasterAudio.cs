// Stand-in for Master Audio (DarkTonic), the sound manager: logs what would sound.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		public static void PlaySound(string sType, float volumePercentage = 1f)
		{
			Engine.Log("sound: " + sType + (volumePercentage == 1f ? "" : " at " + volumePercentage));
		}

		public static void StopMixer()
		{
			Engine.Log("sound: stop all");
		}

		public static void FadeOutAllOfSound(string sType, float fadeTime)
		{
			Engine.Log("sound: fade out " + sType + " in " + fadeTime + " s");
		}
	}
}
