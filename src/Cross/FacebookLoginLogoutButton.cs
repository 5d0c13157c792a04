/*
 * Shows the objects in loginActiveOffList only while the user is logged in, the reverse of the
 * login button. It updates them on Facebook init, login and logout, and after its own toggle.
 * Extra callbacks sit in a static list shared by all instances of this class. They run only when a
 * toggle here leaves the user logged in and the list of objects is non-empty.
 */
namespace Cross {
	using UnityEngine;

	using System;
	using System.Collections.Generic;


	public class FacebookLoginLogoutButton : MonoBehaviour {
		private static List<Action<FBResult>> callbackList = null;

		public List<GameObject> loginActiveOffList;

		
		private void OnEnable() {
			FacebookManager.InitCompleteExecuteAndRegister(Switch);
			// The login event supplies a result that Switch does not need, so a lambda discards
			// it.
			FacebookManager.LoginCompleteRegister(fbr => Switch());
			FacebookManager.LogoutCompleteRegister(Switch);

			Switch();
		}

		private void OnClick() {
			FacebookManager.SetActive(!FB.IsLoggedIn, Callback);
		}

		private void Switch() {
			if (null == loginActiveOffList || loginActiveOffList.Count <= 0) {
				return;
			}

			for (int i = 0, count = loginActiveOffList.Count; i < count; i++) {
				if (null == loginActiveOffList[i]) {
					continue;
				}

				loginActiveOffList[i].SetActive(FB.IsLoggedIn);
			}
		}

		private void Callback(FBResult result) {
			Switch();

			if (!FB.IsLoggedIn || null == loginActiveOffList || loginActiveOffList.Count <= 0) {
				return;
			}

			if (null != callbackList && callbackList.Count > 0) {
				// Nulls are purged in reverse so index shifts from RemoveAt never skip an entry.
				for (int i = callbackList.Count -1; i >= 0; i--) {
					if (null == callbackList[i]) {
						callbackList.RemoveAt(i);
					}
				}
				
				if (callbackList.Count > 0) {
					// An exception in one callback is logged, and the remaining callbacks still run.
					for (int i = 0, count = callbackList.Count; i < count; i++) {
						try {
							callbackList[i](result);
						}
						catch (Exception e) {
							Debug.Log(e);
						}
					}
				}
			}
		}

		public static void CallbackUniqueRegister(Action<FBResult> callback) {
			if (null == callback) {
				return;
			}

			if (null == callbackList) {
				callbackList = new List<Action<FBResult>>();
			}

			// An empty list needs no duplicate scan, so the callback is appended directly.
			if (callbackList.Count <= 0) {
				CallbackAddRegister(callback);
			}
			else {
				for (int i = 0, count = callbackList.Count; i < count; i++) {
					if (null == callbackList[i]) {
						continue;
					}

					if (callbackList[i] == callback) {
						return;
					}
				}

				CallbackAddRegister(callback);
			}
		}

		public static void CallbackAddRegister(Action<FBResult> callback) {
			if (null == callback) {
				return;
			}

			if (null == callbackList) {
				callbackList = new List<Action<FBResult>>();
			}

			callbackList.Add(callback);
		}
	}
}
