namespace Cross {
	using UnityEngine;

	/// <summary>
	/// One instance of T at a time. Instance is the first one awake; a later one is a duplicate and
	/// is destroyed.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		public static T Instance {
			get;
			private set;
		}

		/// <summary>
		/// Returns true when this one is a duplicate, which is then destroyed.
		/// </summary>
		protected bool Awake() {
			if (null != Instance && this != Instance) {
				Destroy(gameObject);
				return true;
			}

			Instance = this as T;
			return false;
		}
	}


	/// <summary>
	/// A Singleton that is kept across level loads.
	/// </summary>
	public class SingletonDontDestroy<T> : Singleton<T> where T : MonoBehaviour {
		protected new bool Awake() {
			if (base.Awake()) {
				return true;
			}

			DontDestroyOnLoad(gameObject);
			return false;
		}
	}
}
