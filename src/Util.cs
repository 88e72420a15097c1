/*
 * Provides static helpers for the game's coin flip and for saving GlobalData values. Save writes
 * the app version and three progress values, each under its own tag in one file. Load reads those
 * three back, or creates the file from the current values when it is missing. Reset deletes the
 * file, restores the defaults and then reloads.
 */
using System;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace nordevan.dev.hero50 {
	public class Util {
        // -------------------------------------------------------
        // セーブ
        // -------------------------------------------------------
        private static string file = GlobalData.FILE_NAME;

        // 50%の抽選
        public static bool DrawJoker(bool soundEffectPlay=false, bool recoveryJP=true)
        {
            // Random.value lies between 0 and 1, so a value above 0.5 wins about half the time;
            // only a win counts luck and, if asked, restores JP and plays the coin sound.
            bool result = UnityEngine.Random.value > 0.5f;
            if (result==true) {
                GlobalData.CountUpLuck();
                if (recoveryJP) GlobalData.RecoveryJP();
                if (soundEffectPlay)
                    MasterAudio.PlaySound("8BIT_RETRO_Coin_Collect_Two_Note_Bright_Twinkle_mono");
            }
            return result;
        }

        // ロード
		public static void Load() {
            if (ES2.Exists(file)==true)
            {
                GlobalData.IsFirstPlay( ES2.Load<bool>( file + "?tag=IsFirstPlay") );
                GlobalData.IsSavedQueen( ES2.Load<bool>( file + "?tag=IsSavedQueen") );
                GlobalData.Sekaijunoha( ES2.Load<int>( file + "?tag=Sekaijunoha") );
            }
            else
            {
				Debug.Log("not found save data...");
                Debug.Log("create new data.");
                Save();
            }
        }

        // セーブ
        public static void Save() {
            // パラメータをセーブ
			ES2.Save<string>( GlobalData.APP_VERSION, file + "?tag=APP_VERSION") ;
			ES2.Save<bool>( GlobalData.IsFirstPlay(), file + "?tag=IsFirstPlay") ;
			ES2.Save<bool>( GlobalData.IsSavedQueen(), file + "?tag=IsSavedQueen") ;
			ES2.Save<int>( GlobalData.Sekaijunoha(), file + "?tag=Sekaijunoha") ;
        }

        // リセット
        public static void Reset() {
            ES2.Delete(file);
            GlobalData.Init();
            GlobalData.IsFirstPlay(true);
            GlobalData.IsSavedQueen(false);
            GlobalData.Sekaijunoha(0);
            // The file was just deleted, so Load takes its not-found branch and saves the defaults
            // set above.
            Load();
        }

	}
}
