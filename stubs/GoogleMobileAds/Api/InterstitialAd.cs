// Stand-in for the mobile ads SDK: an interstitial loads at once when asked and raises OnAdLoaded;
// Show raises OnAdOpening, then OnAdClosed, as nobody watches it here. Nothing reaches a network.
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd {
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) {
		}

		public void LoadAd(AdRequest request) {
			loaded = true;
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() {
			return loaded;
		}

		public void Show() {
			if (!loaded) return;
			loaded = false;
			if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy() {
			loaded = false;
		}
	}
}
