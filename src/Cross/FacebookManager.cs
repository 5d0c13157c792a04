namespace Cross {
	using System;


	/// <summary>
	/// The buttons' way to Facebook. FB is initialised once, on first use; listeners registered
	/// here hear of each init, login and logout that goes through this class.
	/// </summary>
	public static class FacebookManager {
		private static bool init = false;

		private static Action initComplete = null;
		private static Action<FBResult> loginComplete = null;
		private static Action logoutComplete = null;

		private static void Init() {
			if (init) {
				return;
			}

			init = true;
			FB.Init(() => {
				if (null != initComplete) {
					initComplete();
				}
			});
		}

		/// <summary>
		/// Runs the action at once when FB is initialised, and keeps it to run when an init completes.
		/// </summary>
		public static void InitCompleteExecuteAndRegister(Action action) {
			Init();

			if (FB.IsInitialized && null != action) {
				action();
			}

			initComplete += action;
		}

		public static void LoginCompleteRegister(Action<FBResult> action) {
			loginComplete += action;
		}

		public static void LogoutCompleteRegister(Action action) {
			logoutComplete += action;
		}

		/// <summary>
		/// Logs in (then the callback and the login listeners get the result) or out (then the
		/// logout listeners and the callback are called).
		/// </summary>
		public static void SetActive(bool login, Action<FBResult> callback) {
			Init();

			if (login) {
				FB.Login("public_profile", result => {
					if (null != callback) {
						callback(result);
					}

					if (null != loginComplete) {
						loginComplete(result);
					}
				});
			}
			else {
				FB.Logout();

				if (null != logoutComplete) {
					logoutComplete();
				}

				if (null != callback) {
					callback(null);
				}
			}
		}

		public static void Feed(string name, string description, string imageUrl, Action<FBResult> callback) {
			Init();
			FB.Feed(linkName: name, linkDescription: description, picture: imageUrl, callback: result => {
				if (null != callback) {
					callback(result);
				}
			});
		}

		public static void AppRequest(string title, string message, Action<FBResult> callback) {
			Init();
			FB.AppRequest(message, title: title, callback: result => {
				if (null != callback) {
					callback(result);
				}
			});
		}
	}
}
