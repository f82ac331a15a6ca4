// Ads stand-in (AdMob plug-in; no ad network here): prints each call the game makes and keeps whether ads
// are enabled and a banner is shown. Nothing is shown.
using System;

namespace AdmobAdLib
{
	public class AdmobAd
	{
		public enum BannerAdType { SmartBanner }
		public enum AdLayout { Bottom }

		internal static AdmobAd instance;
		public static AdmobAd Instance() => instance ?? (instance = new AdmobAd());

		public bool AdsEnabled { get; private set; } = true;
		public bool BannerShown { get; private set; }

		static void Print(string call) => Console.WriteLine("[ads stand-in] " + call);

		public void EnableAd() { Print("EnableAd"); AdsEnabled = true; }
		public void DisableAd() { Print("DisableAd"); AdsEnabled = false; BannerShown = false; }
		public void LoadInterstitialAd(bool show = false) => Print("LoadInterstitialAd");
		public void ShowInterstitialAd() => Print("ShowInterstitialAd");
		public void LoadBannerAd(BannerAdType type, AdLayout layout, bool show) => Print("LoadBannerAd");
		public void ShowBannerAd() { Print("ShowBannerAd"); BannerShown = AdsEnabled; }
		public void HideBannerAd() { Print("HideBannerAd"); BannerShown = false; }
	}
}
