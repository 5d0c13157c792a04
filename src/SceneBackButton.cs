/*
 * Back button: the first click after each enable logs an analytics event named after the current
 * scene, then asks SceneManager to return to the previous history entry using the serialized
 * effects and cache policy; later clicks are ignored until re-enabled.
 */
using UnityEngine;

public class SceneBackButton : MonoBehaviour {

	[SerializeField]
	private SceneEffect @out;
	[SerializeField]
	private SceneEffect @in;
	[SerializeField]
	private SceneCache sceneCache = SceneCache.CurrentHistoryDelete;

	private bool init = true;
	private void OnEnable() {
		init = true;
	}

	private void OnClick() {
		if(!init) {
			return;
		}

		init = false;

		var track = SceneManager.CurrentScene.ToString();
		Cross.Android.Analytics.AnalyticsManager.TrackEvent(track, "Click", track + "_Back", 1);

		SceneManager.BackScene(sceneCache, null, null, @out, @in);
	}
}
