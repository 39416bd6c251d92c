/*
 * Passes game calls straight through to an SDK client obtained from a factory, and turns that
 * client's callbacks, received through ISDKListener, into C# events that the game subscribes to.
 */
using System;
using SDK.Common;
using UnityEngine;

namespace SDK.Api {
	/// <summary>
	/// SDKControl 是SDK与Game的唯一接口。
	/// </summary>
	public class SDKControl : ISDKListener{
		/// <summary>
		/// Each event starts with an empty delegate, so raising it with no subscribers does not
		/// throw.
		/// </summary>
		public  event EventHandler<EventArgs> SDKFinishedListener = delegate {};
		public  event EventHandler<EventArgs> SDKFinishedExcuteListener = delegate {};
		public  event EventHandler<EventArgs> SDKErrorListener = delegate {};

		private SDKClient client;

		public SDKControl() {
			// Registers this instance as the client's listener, so the client's callbacks reach
			// the events below.
			this.client = SDKClientFactory.GetISDKClient(this);
		}

		//当native sdk 工作完成时，native 调用此接口，unity 接收到native的信息后。触发event
		void ISDKListener.OnFinishedListener() {
			SDKFinishedListener(this, EventArgs.Empty);
		}

		//当native 执行完毕，但结果需要异步返回时，调用此接口，unity层触发event
		//例项: sdk初始化完成，并检查完未完成订单，此时unity层不知道sdk是否工作完成，但游戏层可以进入下一步：渲染登录界面等
		//同时当sdk完成后，通过调用OnFinishedListener接口。通知游戏层sdk完成
		void ISDKListener.OnFinishedExcuteListener() {
			SDKFinishedExcuteListener(this, EventArgs.Empty);
		}

		void ISDKListener.OnErrorListener() {
			SDKErrorListener(this, EventArgs.Empty);
		}

		/// <summary>
		/// The calls below keep no state of their own.
		/// </summary>
		public void startSDK() {
			client.startSDK();
		}

		public void exitApp() {
			client.exitApp();
		}

		public void showTest(string str) {
			client.showTest(str);
		}
	}
}
