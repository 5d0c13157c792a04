/*
 * Base for scene controllers: Start registers with SceneManager, and the default Play and Finish
 * invoke their callbacks immediately.
 */
using UnityEngine;

public abstract class SceneBase : MonoBehaviour {

	public abstract Scene Scene {
		get;
	}

	public virtual void Play(System.Action init) {
		if(init != null) {
			init();
		}
	}

	public virtual void Finish(System.Action finish) {
		if(finish != null) {
			finish();
		}
	}

	protected virtual void Start() {
		SceneManager.RegisterSceneGameObject(this);
	}
}
