using System;

namespace SDK.Api {
	public class AdListenerEventAgr : EventArgs {
		// The ad placement, such as "game_over".
		public string param;
	}
}
