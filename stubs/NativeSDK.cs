// Stand-in for the native SDK behind SDK.Common.SDKClient: not the real SDK, it only answers as one.
using SDK.Common;
using UnityEngine;

public class NativeSDK : SDKClient {
	ISDKListener listener;
	bool started;

	public NativeSDK(ISDKListener listener) {
		this.listener = listener;
	}

	public void startSDK() {
		if (started) {
			listener.OnErrorListener();
			return;
		}
		started = true;
		listener.OnFinishedExcuteListener();
		listener.OnFinishedListener();
	}

	public void exitApp() {
		Application.Quit();
	}

	public void showTest(string str) {
		System.Console.WriteLine(str);
	}
}
