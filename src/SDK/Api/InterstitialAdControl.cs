/*
 * Passes load and show requests, each keyed by a placement string, to the ad client made by
 * SDKClientFactory. It also turns the client's three listener callbacks into public events that
 * carry that same string. setAdListener registers this object with the client so that the
 * callbacks reach these events. Each event starts with an empty delegate, so raising one with no
 * subscribers does not throw.
 */
using System;
using SDK.Common;

namespace SDK.Api {
	/// <summary>
	/// InterstitialAdControl is the game's door to the ad network's interstitial ads.
	/// </summary>
	public class InterstitialAdControl : IAdListener {
		public  event EventHandler<AdListenerEventAgr> AdOpened = delegate {};
		public  event EventHandler<AdListenerEventAgr> AdFailed = delegate {};
		public  event EventHandler<AdListenerEventAgr> AdDismissed = delegate {};

		private AdClient client = SDKClientFactory.GetIAdClient();

		public void setAdListener() {
			client.setAdListener(this);
		}

		void IAdListener.OnAdOpened(string param) {
			AdOpened(this, new AdListenerEventAgr { param = param });
		}

		void IAdListener.OnAdFailed(string param) {
			AdFailed(this, new AdListenerEventAgr { param = param });
		}

		void IAdListener.OnAdDismissed(string param) {
			AdDismissed(this, new AdListenerEventAgr { param = param });
		}

		public void loadAd(string param) {
			client.loadAd(param);
		}

		public void showAd(string param) {
			client.showAd(param);
		}
	}
}
