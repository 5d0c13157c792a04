/*
 * On the first Start in a run, logs in an already registered device or registers a new one, then
 * posts the daily history update.
 */
namespace Cross.WebService {
	using UnityEngine;


	using Cross;
	using Cross.WebService.HttpService;

	public class CommonService : Singleton<CommonService> {
		private const string RegisteredKey = "Cross.WebService.CommonService.RegisteredKey";

		private static bool init = true;

		public static bool Registered {
			get {
				return 1 == PlayerPrefs.GetInt(RegisteredKey, 0);
			}

			set {
				if (value) {
					PlayerPrefs.SetInt(RegisteredKey, 1);
				}
				else {
					PlayerPrefs.SetInt(RegisteredKey, 0);
				}

				PlayerPrefs.Save();
			}
		}

		public CommonService() {
		}

		private void Start() {
			if (!init) {
				return;
			}

			init = false;

			if (Registered) {
				Service.UserLogin(null);
				Service.UpdateUserDailyHistory(null, null, null);
			}
			else {
				Service.UserRegister(user => {
					if (null == user) {
						return;
					}

					// Only a non-null user marks the device registered, so a failed registration
					// is retried on the next launch.
					Registered = true;
					Service.UpdateUserDailyHistory(null, null, null);
				});
			}
		}
	}
}
