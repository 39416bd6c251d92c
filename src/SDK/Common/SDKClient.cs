/*
 * Commands the game sends to the client SDKClientFactory makes.
 */
namespace SDK.Common {
	public interface SDKClient {
		void startSDK();
		void exitApp();
		void showTest(string str);
	}
}
