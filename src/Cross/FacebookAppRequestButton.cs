/*
 * Sends a Facebook app request with the inspector-set title and message, then forwards the result
 * to a static handler shared by all these buttons.
 */
namespace Cross {
	using UnityEngine;

	using System;


	public class FacebookAppRequestButton : MonoBehaviour {
		[SerializeField] private string title = string.Empty;
		[SerializeField] private string message = string.Empty;

		
		private static Action<FBResult> callbackEvent = null;

		public static Action<FBResult> CallbackEvent {
			private get { return callbackEvent; }
			// Removing first keeps a repeated handler subscribed once.
			set {
				callbackEvent -= value;
				callbackEvent += value;
			}
		}


		private void OnClick() {
			FacebookManager.AppRequest(title, message, Callback);
		}

		protected void Callback(FBResult result) {
			Debug.Log("AppRequestButton.Callback");

			if (null != CallbackEvent) {
				CallbackEvent(result);
			}
		}
	}
}
