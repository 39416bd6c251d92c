/*
 * Callbacks the native SDK client makes back, with no arguments.
 */
namespace SDK.Common {
	public interface ISDKListener {
		void OnFinishedListener();
		void OnFinishedExcuteListener();
		void OnErrorListener();
	}
}
