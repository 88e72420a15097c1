/*
 * Plays a short field scene: it stops the current audio, starts the field loop and walks the hero
 * to the right, then hands off to the dungeon scene. Start schedules both the walk and the
 * hand-off with iTween, and LoadDungeon runs when the timer tween finishes.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;

namespace nordevan.dev.hero50
{
    public class FieldManager : MonoBehaviour
    {
        TransitionManager transitionManager;

        private GameObject hero;
        private tk2dSpriteAnimator heroSA;

        private void Start()
        {
            MasterAudio.StopMixer();
            MasterAudio.PlaySound("rpg_04_loop");

            hero = GameObject.Find("Hero");
            heroSA = hero.GetComponent<tk2dSpriteAnimator>();

            transitionManager = GameObject.Find("TransitionManager").GetComponent<TransitionManager>();

            iTween.MoveTo(hero, iTween.Hash("x", 7.7f, "time", 2f, "delay", 1f, "easetype", iTween.EaseType.linear));
            // A hash with no target position makes this tween a three-second timer. The hero's 1 s
            // delay plus 2 s walk also ends at 3 s. iTween calls LoadDungeon by name, so that
            // method must stay public and keep its name.
            iTween.MoveTo(gameObject,
                iTween.Hash("time", 3f, "oncomplete",
                    "LoadDungeon"));
        }

        public void LoadDungeon()
        {
            MasterAudio.PlaySound("8BIT_RETRO_Movement_Effect_Dirty_loop_mono");
            MasterAudio.FadeOutAllOfSound("rpg_04_loop", 1f);
            transitionManager.TransitionOutAndLoadScene("Dungeon");
        }
    }
}
