/*
 * Callbacks an ad client makes, each passing the placement string.
 */
namespace SDK.Common {
	public interface IAdListener {
		void OnAdOpened(string param);
		void OnAdFailed(string param);
		void OnAdDismissed(string param);
	}
}
