/*
 * Holds the game's run and save state in static fields. Each value is read and set through a pair
 * of overloads with the same name: the one with no argument reads and the one with an argument
 * writes. Init starts a new run. The sekaijunoha helpers cap additions at 99 and call Util.Save
 * after each change.
 */
using System;
using UnityEngine;

namespace nordevan.dev.hero50
{
	public class GlobalData
	{
		public static string APP_VERSION = "1.0.0";

		public const string FILE_NAME = "savedata.txt";

		private static bool isFirstPlay = true;
		private static bool isContinuousPlay = false;

		private static bool isSavedQueen = false;
		private static bool isWithQueen = false;

		private static int floor = 1;
		private static int luckCount = 0;

		private static int SEKAIJUNOHA_MAX_NUM = 99;
		private static int sekaijunoha = 0;

        /// <summary>
        /// Both boss arrays have six entries, and the last HP is int.MaxValue.
        /// </summary>
        public static String[] BossName = {
            "しれん1","しれん2","しれん3","しれん4", "まおう", "かくりつをしはいするもの"
        };

        public static int[] BossHp = {
            2,3,4,5,7,int.MaxValue
        };

		/// <summary>
		/// Init replaces this with a fresh five-slot array in which every entry is false.
		/// </summary>
		public static bool[] equipments = { false, false, false, false, false };

		public static String WEAPON_NAME = "WEAPON";
		public static String ARMOR_NAME = "ARMOR";
		public static String SEALD_NAME = "SEALD";
		public static String HELM_NAME = "HELM";
		public static String ACC_NAME = "ACC";

		public static int hp = 999;
		public static int jp = 0;

		/// <summary>
		/// Resets only per-run values. isFirstPlay, isSavedQueen and sekaijunoha are left as they
		/// are, so a new game keeps them.
		/// </summary>
		public static void Init ()
		{
			floor = 1;
			luckCount = 0;
			equipments = new bool[5];
            isWithQueen = false;
			isContinuousPlay = false;
			hp = 999;
			jp = 0;
		}

		public static bool IsFirstPlay()
		{
			return isFirstPlay;
		}

		public static void IsFirstPlay(bool val)
		{
			isFirstPlay = val;
		}

		public static bool IsContinuousPlay()
		{
			return isContinuousPlay;
		}

		public static void IsContinuousPlay(bool val)
		{
			isContinuousPlay = val;
		}

		public static bool IsSavedQueen()
		{
			return isSavedQueen;
		}

		public static void IsSavedQueen(bool val)
		{
			isSavedQueen = val;
		}


		public static bool IsWithQueen()
		{
			return isWithQueen;
		}

		public static void IsWithQueen(bool val)
		{
			isWithQueen = val;
		}

		public static int Floor()
		{
			return floor;
		}

		public static void Floor(int val)
		{
			floor = val;
		}

		public static int LuckCount()
		{
			return luckCount;
		}

		public static void LuckCount(int val)
		{
			luckCount = val;
		}

		public static void CountUpLuck()
		{
			luckCount++;
		}

		public static int Sekaijunoha()
		{
			return sekaijunoha;
		}

		public static void Sekaijunoha(int val)
		{
			sekaijunoha = val;
		}

		/// <summary>
		/// Caps the total at SEKAIJUNOHA_MAX_NUM. For example, 95 plus 10 gives 105, which is
		/// stored as 99, and the capped total is what gets saved.
		/// </summary>
		public static void AddSekaijunoha(int val)
		{
			sekaijunoha += val;
			if (sekaijunoha > SEKAIJUNOHA_MAX_NUM)
			{
				sekaijunoha = SEKAIJUNOHA_MAX_NUM;
			}
			Util.Save();
		}

		public static void UseSekaijunoha()
		{
			sekaijunoha--;
			Util.Save();
		}

		public static void RecoveryJP()
		{
			// Integer Random.Range excludes its upper bound, so each call adds 10 to 89. The
			// result is capped at 999; for example, 950 plus 60 stores 999.
			jp += UnityEngine.Random.Range(10, 90);
			if (jp > 999)
			{
				jp = 999;
			}
		}
	}
}
