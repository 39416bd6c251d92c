namespace SDK.Common {
	/// <summary>
	/// Makes the clients of the native side.
	/// </summary>
	public class SDKClientFactory {
		public static SDKClient GetISDKClient(ISDKListener listener) {
			return new NativeSDK(listener);
		}

		public static AdClient GetIAdClient() {
			return new AdNetwork();
		}
	}
}
