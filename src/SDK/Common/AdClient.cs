/*
 * Contract for the ad client that InterstitialAdControl drives by placement string.
 */
namespace SDK.Common {
	public interface AdClient {
		void setAdListener(IAdListener listener);
		void loadAd(string param);
		void showAd(string param);
	}
}
