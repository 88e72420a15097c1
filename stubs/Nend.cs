// Stand-in for the nend ad SDK (NendUnityPlugin): no ad network; a load succeeds at once and a shown
// interstitial is logged.
using System;
using UnityEngine;

namespace NendUnityPlugin.AD
{
	public class NendAdInterstitialLoadEventArgs : EventArgs
	{
	}

	public class NendAdInterstitial
	{
		public static readonly NendAdInterstitial Instance = new NendAdInterstitial();

		public event EventHandler<NendAdInterstitialLoadEventArgs> AdLoaded;

		public void Load(string apiKey, string spotId)
		{
			Engine.Log("ad: interstitial loaded");
			AdLoaded?.Invoke(this, new NendAdInterstitialLoadEventArgs());
		}

		public void Show()
		{
			Engine.Log("ad: interstitial shown");
		}
	}
}
