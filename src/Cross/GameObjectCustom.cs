namespace Cross {
	using UnityEngine;

	public static class GameObjectCustom {
		/// <summary>
		/// Destroys the object unless it is already gone.
		/// </summary>
		public static void Destroy(GameObject gameObject) {
			if (null == gameObject) {
				return;
			}

			Object.Destroy(gameObject);
		}
	}
}
