/*
 * Keeps one object alive across scenes that preloads a nend interstitial ad and shows it only once
 * loading has finished.
 */
using UnityEngine;
using NendUnityPlugin.AD;

namespace nordevan.dev.hero50
{
	public class NendAdManager : MonoBehaviour
	{
		/// <summary>
		/// Static, so the first instance survives scene loads and each later copy destroys itself
		/// in Awake.
		/// </summary>
		static bool isFirst = true;

		bool isAdLoaded;

        void Awake()
        {
			if (isFirst) {
				DontDestroyOnLoad (gameObject);
				isFirst = false;
			} else {
				Destroy (gameObject);
            }
        }

        void Start()
		{
			if (!isAdLoaded) {
				//sdk=nendSDKサイトに登録したメディアID=apiKeyに設定したメディアID
				NendAdInterstitial.Instance.AdLoaded += OnFinishLoadInterstitialAd;
				NendAdInterstitial.Instance.Load ("YOUR_NEND_API_KEY", "YOUR_NEND_SPOT_ID");
			}
		}
			
		public void OnFinishLoadInterstitialAd (object sender, NendAdInterstitialLoadEventArgs args)
		{
			// Unsubscribing after the first load stops this handler from running again.
			NendAdInterstitial.Instance.AdLoaded -= OnFinishLoadInterstitialAd;
			isAdLoaded = true;
		}
			
		public void Show()
		{
			if(isAdLoaded){
				NendAdInterstitial.Instance.Show();
			}
		}
	}
}
