// Stand-in for Beautiful Transitions (FlipWebApps), the screen transitions: each takes a short game
// time; a scene load happens at its end, and a screen's TransitionOut then calls what the scene wired.
using System;
using UnityEngine;

namespace FlipWebApps.BeautifulTransitions.Scripts.Transitions
{
	public class TransitionManager : MonoBehaviour
	{
		public const float Duration = 0.5f;

		public void TransitionOutAndLoadScene(string sceneName)
		{
			Engine.After(gameObject, Duration, () => Engine.LoadScene(sceneName));
		}
	}
}

namespace FlipWebApps.BeautifulTransitions.Scripts.Transitions.Screen
{
	public class ScreenTransition : MonoBehaviour
	{
		// What the scene wired to the end of TransitionOut.
		public Action onTransitionOutComplete;

		public void TransitionOut()
		{
			Engine.After(gameObject, TransitionManager.Duration, () => onTransitionOutComplete?.Invoke());
		}

		public void TransitionIn()
		{
			Engine.After(gameObject, TransitionManager.Duration, () => { });
		}
	}

	public class WipeScreen : ScreenTransition
	{
	}

	public class FadeScreen : ScreenTransition
	{
	}
}
