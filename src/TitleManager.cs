/*
 * Title scene: each time it is played, the next Update calls CleanCache, leaving it the only
 * cached scene and history entry.
 */
using UnityEngine;


public class TitleManager : SceneBase {
	public override Scene Scene {
		get {
			return Scene.Title;
		}
    }

	public override void Play(System.Action init) {
        base.Play(init);

		this.init = true;
    }

	private bool init = true;

	private void Update() {
		if(!init) {
			return;
		}
		init = false;

        SceneManager.CleanCache();
    }
}
