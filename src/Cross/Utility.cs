namespace Cross {
	using UnityEngine;

	using System;
	using System.Collections;

	public static class Utility {
		/// <summary>
		/// The app's version code, sent to the server with register and login.
		/// </summary>
		public const int VersionCode = 1;

		public static bool Japanese {
			get {
				return SystemLanguage.Japanese == Application.systemLanguage;
			}
		}

		/// <summary>
		/// A name of Cross.CountryCode: JP when the device is in Japanese, else US.
		/// </summary>
		public static string CountryCode {
			get {
				return (Japanese ? Cross.CountryCode.JP : Cross.CountryCode.US).ToString();
			}
		}

		public static string DeviceId {
			get {
				return SystemInfo.deviceUniqueIdentifier;
			}
		}

		public static string DeviceModel {
			get {
				return SystemInfo.deviceModel;
			}
		}

		/// <summary>
		/// Runs the action once, at the end of the current frame.
		/// </summary>
		public static void WaitForEndOfFrameRegister(Action action) {
			Runner.StartCoroutine(WaitForEndOfFrame(action));
		}

		private static IEnumerator WaitForEndOfFrame(Action action) {
			yield return new WaitForEndOfFrame();

			action();
		}

		private static MonoBehaviour runner = null;

		/// <summary>
		/// Runs the coroutines of these static helpers; made on first use and kept across level loads.
		/// </summary>
		internal static MonoBehaviour Runner {
			get {
				if (null == runner) {
					var gameObject = new GameObject("Cross.Utility");
					UnityEngine.Object.DontDestroyOnLoad(gameObject);
					runner = gameObject.AddComponent<UtilityBehaviour>();
				}

				return runner;
			}
		}

		private class UtilityBehaviour : MonoBehaviour {
		}
	}
}
