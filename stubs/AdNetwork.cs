// Stand-in for the ad network behind SDK.Common.AdClient: it shows no real ad, and the player
// closes each shown ad at once.
using System.Collections.Generic;
using SDK.Common;

public class AdNetwork : AdClient {
	IAdListener listener;
	HashSet<string> loaded = new HashSet<string>();

	public void setAdListener(IAdListener listener) {
		this.listener = listener;
	}

	public void loadAd(string param) {
		loaded.Add(param);
	}

	public void showAd(string param) {
		if (!loaded.Remove(param)) {
			listener.OnAdFailed(param);
			return;
		}
		System.Console.WriteLine("Ad shown: " + param);
		listener.OnAdOpened(param);
		listener.OnAdDismissed(param);
	}
}
