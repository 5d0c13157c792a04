/*
 * Persistent singleton that switches scenes. ChangeScene stores callbacks and effects, plays the
 * matching out effect or continues at once, lets the current scene Finish, parks or destroys it
 * according to SceneCache, appends to history and starts ChangeSceneThread. That either reuses a
 * cached SceneBase or loads the level additively, and the SceneBase's Start calls
 * RegisterSceneGameObject. RegisterSceneGameObject plays the scene, makes it current and plays the
 * in effect, after which mode returns to None and finish runs. While mode is not None, new
 * requests are dropped.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cross;

[ExecuteInEditMode]
public class SceneManager : SingletonDontDestroy<SceneManager> {
	/// <summary>
	/// None is idle and the only mode that accepts ChangeScene or BackScene.
	/// </summary>
	private enum Mode {
		None,
		In,
		Loading,
		Out,
	}
	/// <summary>
	/// Scene ids in visiting order; the last entry is CurrentScene and BackScene targets the one
	/// before it.
	/// </summary>
	[SerializeField]
	private List<Scene> sceneHistory = new List<Scene>();
	private List<SceneBase> sceneList = new List<SceneBase>();

	/// <summary>
	/// Parent for scenes parked inactive between visits.
	/// </summary>
	[SerializeField]
	private GameObject scenePool;
	/// <summary>
	/// Idle effects sit under effectPool; a playing effect is moved to effectPool's parent and
	/// moved back afterwards.
	/// </summary>
	[SerializeField]
	private GameObject effectPool;
	[SerializeField]
	private GameObject initEffect;
	/// <summary>
	/// Searched by SceneEffect value, first match wins; rebuilt in edit mode by
	/// RegisterSceneEffect.
	/// </summary>
	[SerializeField]
	private List<SceneEffectBase> sceneEffect;

	private SceneBase currentScene;
	public static Scene CurrentScene {
		get {
			if((Instance == null) || (Instance.sceneHistory == null) || (Instance.sceneHistory.Count <= 0)) {
				return Scene.Title;
			}
			return Instance.sceneHistory[Instance.sceneHistory.Count - 1];
		}
	}

	private Mode mode;
	private Action interval;
	private Action finish;
	private SceneEffect @out;
	private SceneEffect @in;
	private SceneEffectBase currentEffect;

	/// <summary>
	/// Linear scan by Scene id that skips destroyed entries.
	/// </summary>
	public static bool ExistScene(Scene scene) {
		if((Instance == null) || (Instance.sceneList == null) || (Instance.sceneList.Count <= 0)) {
            return false;
        }

		for(int i = 0, max = Instance.sceneList.Count; i < max; i++) {
			if(Instance.sceneList[i] == null) {
				continue;
			}
			if(Instance.sceneList[i].Scene == scene) {
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Inspector switch: setting it in edit mode makes the next Update rebuild sceneEffect once.
	/// </summary>
	[SerializeField]
	private bool update;
	private void Start() {
		if(!Application.isPlaying) {
			return;
		}

		if(initEffect != null && !initEffect.gameObject.activeSelf) {
			initEffect.gameObject.SetActive(true);
		}
    }


	public static void RegisterSceneGameObject(Scene scene) {
		if((Instance == null) || (Instance.sceneList == null) || (Instance.sceneList.Count <= 0)) {
			return;
		}
		for(int i = 0, max = Instance.sceneList.Count; i < max; i++) {
			if(Instance.sceneList[i] == null) {
				continue;
			}
			if(Instance.sceneList[i].Scene == scene) {
				RegisterSceneGameObject(Instance.sceneList[i]);
				break;
			}
		}
    }

	/// <summary>
	/// Runs from SceneBase.Start or for a cached scene; nothing happens until scene.Play invokes
	/// the callback.
	/// </summary>
	public static void RegisterSceneGameObject(SceneBase scene) {
        if (Instance == null) {
            return;
        }
		if(scene == null) {
			return;
		}

		scene.Play(() => {
			// Destroyed entries are pruned first so ExistScene sees only live objects.
			for(int i = Instance.sceneList.Count - 1; i >= 0; i--) {
				if(Instance.sceneList[i] == null) {
					Instance.sceneList.RemoveAt(i);
				}
			}

			Instance.currentScene = scene;
			// Checked by id, so an object whose id is already cached becomes current without being
			// listed.
			if(!ExistScene(scene.Scene)) {
				Instance.sceneList.Add(scene);
			}

			if((Instance.currentScene != null) && (!Instance.currentScene.gameObject.activeSelf)) {
				Instance.currentScene.gameObject.transform.parent = null;
				Instance.currentScene.gameObject.SetActive(true);
			}

			// Ends the transition: re-allows changes, runs finish, then re-pools whatever effect
			// is current then, normally the in effect.
			var finishCallback = new Action(() => {
				Instance.mode = Mode.None;
				if(Instance.finish != null) {
					Instance.finish();
				}
				if(Instance.currentEffect != null) {
					if(Instance.currentEffect.gameObject.activeSelf) {
						Instance.currentEffect.gameObject.SetActive(false);
					}
					Instance.currentEffect.transform.parent = Instance.effectPool.transform;
					Instance.currentEffect = null;
				}
			});

			// The out effect is captured and hidden through Utility.WaitForEndOfFrameRegister,
			// while currentEffect is cleared now so the in effect can take its place.
			var finishEffect = Instance.currentEffect;
			Utility.WaitForEndOfFrameRegister(() => {
				if(finishEffect != null) {
					if(finishEffect.gameObject.activeSelf) {
						finishEffect.gameObject.SetActive(false);
					}
					finishEffect.transform.parent = Instance.effectPool.transform;
					finishEffect = null;
				}
			});
			Instance.currentEffect = null;

			bool @in = false;
			// With no matching in effect, or SceneEffect.None, finishCallback runs immediately.
			if((Instance.@in != SceneEffect.None) && (Instance.sceneEffect != null) && (Instance.sceneEffect.Count > 0)) {
				for(int i = 0, max = Instance.sceneEffect.Count; i < max; i++) {
					if(Instance.sceneEffect[i] == null) {
						continue;
					}
					if(Instance.sceneEffect[i].SceneEffect == Instance.@in) {
						Instance.mode = Mode.In;
						Instance.currentEffect = Instance.sceneEffect[i];
						Instance.currentEffect.transform.parent = Instance.effectPool.transform.parent;
						if(!Instance.currentEffect.gameObject.activeSelf) {
							Instance.currentEffect.gameObject.SetActive(true);
						}
						Instance.currentEffect.Play(finishCallback);
						@in = true;
						break;
					}
				}
			}
			if(!@in) {
				finishCallback();
			}
		});

    }

	/// <summary>
	/// Interval and Finish are passed as delegates, so subclass overrides run.
	/// </summary>
	public static void ChangeScene(SceneChange sceneChange) {
		if(sceneChange == null) {
			return;
		}
		ChangeScene(
			sceneChange.sceneCache,
			sceneChange.Interval,
			sceneChange.Finish,
			sceneChange.@out,
			sceneChange.@in,
			sceneChange.scene);
	}

	public static void ChangeScene(Scene scene, SceneEffect @out, SceneEffect @in) {
		ChangeScene(SceneCache.None, null, null, @out, @in, scene);
    }
	public static void ChangeScene(params Scene[] scene) {
		ChangeScene(SceneCache.None, null, null, SceneEffect.None, SceneEffect.None, scene);
	}
	/// <summary>
	/// Every listed scene is appended in order, so the last becomes CurrentScene and is the one
	/// loaded.
	/// </summary>
	public static void ChangeScene(SceneCache sceneCache, Action interval, Action finish, SceneEffect @out, SceneEffect @in, params Scene[] scene) {
		if(Instance == null) {
			return;
		}

		if((Instance.mode != Mode.None) || (scene == null) || (scene.Length <= 0)) {
			return;
		}

        Cross.Android.Ad.AdController.AllClose();

        Instance.interval = interval;
		Instance.finish = finish;

		Instance.@out = @out;
		Instance.@in = @in;

		var callbackFinish = new System.Action(() => {
			if(Instance == null) {
				return;
			}

			// Runs once the current scene's Finish invokes it; if Finish never does, the change
			// stalls.
			System.Action finishThread = () => {
				if(Instance == null) {
					return;
				}
				//System.Action -> Sceneが全て消える
				var sceneFinish = new System.Action(() => {
					// Destroys all cached scene objects and empties the list, then disposes of the
					// current scene too.
					if((Instance.sceneList != null) && (Instance.sceneList.Count > 0)) {
						for(int i = Instance.sceneList.Count - 1; i >= 0; i--) {
							if(Instance.sceneList[i] == null) {
								continue;
							}
							GameObjectCustom.Destroy(Instance.sceneList[i].gameObject);
						}
						Instance.sceneList = new List<SceneBase>();
					}

					if(Instance.currentScene != null) {
						DestroySceneObject(Instance.currentScene);
					}
				});

				// Parked first, so policies that keep it let ChangeSceneThread reuse it without
				// loading.
				if(Instance.currentScene != null) {
					Instance.currentScene.gameObject.transform.parent = Instance.scenePool.transform;
					if(Instance.currentScene.gameObject.activeSelf) {
						Instance.currentScene.gameObject.SetActive(false);
					}
				}

				// Current variants affect the scene being left, All variants everything; History
				// drops ids only, GameObject destroys objects only, plain Delete does both.
				switch(sceneCache) {
				case SceneCache.None:
					break;
				case SceneCache.CurrentDelete:
					DestroySceneObject(Instance.currentScene);
					if(Instance.sceneHistory.Count > 0) {
						Instance.sceneHistory.RemoveAt(Instance.sceneHistory.Count - 1);
					}
					break;
				case SceneCache.AllDelete:
					sceneFinish();
					Instance.sceneHistory = new List<Scene>();
					break;
				case SceneCache.CurrentHistoryDelete:
					if(Instance.sceneHistory.Count > 0) {
						Instance.sceneHistory.RemoveAt(Instance.sceneHistory.Count - 1);
					}
					break;
				case SceneCache.AllHistoryDelete:
					Instance.sceneHistory = new List<Scene>();
					break;
				case SceneCache.CurrentGameObjectDelete:
					DestroySceneObject(Instance.currentScene);
					break;
				case SceneCache.AllGameObjectDelete:
					sceneFinish();
					break;
				}

				// Reset before ChangeSceneThread, which returns at once unless mode is None.
				Instance.mode = Mode.None;
				for(int i = 0, max = scene.Length; i < max; i++) {
					// Skips an id equal to the last entry: history [Title, Select] with {Select,
					// Game} becomes [Title, Select, Game].
					if((Instance.sceneHistory.Count > 0) && (Instance.sceneHistory[Instance.sceneHistory.Count - 1] == scene[i])) {
						continue;
					}
					Instance.sceneHistory.Add(scene[i]);
				}
				if(Instance.interval != null) {
					Instance.interval();
				}
                Resources.UnloadUnusedAssets();
                Instance.StartCoroutine(ChangeSceneThread());
            };

			if(Instance.currentScene != null) {
				Instance.currentScene.Finish(finishThread);
			} else {
				finishThread();
			}
        });

		bool played = false;
		// The first effect matching the out value shows over the old scene and sets mode to Out.
		if((Instance.@out != SceneEffect.None) && (Instance.sceneEffect != null) && (Instance.sceneEffect.Count > 0)) {
			for(int i = 0, max = Instance.sceneEffect.Count; i < max; i++) {
				if(Instance.sceneEffect[i] == null) {
					continue;
				}
				if(Instance.sceneEffect[i].SceneEffect == @out) {
					Instance.mode = Mode.Out;
					Instance.currentEffect = Instance.sceneEffect[i];
					Instance.currentEffect.transform.parent = Instance.effectPool.transform.parent;
					if(!Instance.currentEffect.gameObject.activeSelf) {
						Instance.currentEffect.gameObject.SetActive(true);
					}
					Instance.currentEffect.Play(callbackFinish);
					played = true;
					break;
				}
			}
		}
		if(!played) {
			callbackFinish();
		}
    }

    /// <summary>
    /// mode stays Loading until the loaded scene's registration callback resets it.
    /// </summary>
    static IEnumerator ChangeSceneThread() {
        if (Instance == null) {
            yield break;
        }
        if(Instance.mode != Mode.None) {
			yield break;
		}
		if(ExistScene(CurrentScene)) {
			RegisterSceneGameObject(CurrentScene);
			yield break;
		}

		Instance.mode = Mode.Loading;

		var ao = Application.LoadLevelAdditiveAsync(CurrentScene.ToString());
		while(true) {
			yield return null;
			if(ao.isDone) {
				break;
			}
        }
    }

	public static void BackScene(SceneEffect @out, SceneEffect @in) {
		BackScene(SceneCache.None, null, null, @out, @in);
    }

    /// <summary>
    /// Needs two history entries. From [Title, Select, Game], CurrentHistoryDelete drops Game and
    /// does not re-add Select, leaving [Title, Select]; SceneCache.None gives [Title, Select, Game,
    /// Select].
    /// </summary>
    public static void BackScene(SceneCache sceneCache, Action interval, Action finish, SceneEffect @out, SceneEffect @in) {
        if (Instance == null) {
            return;
        }
        if((Instance.sceneHistory == null) || (Instance.sceneHistory.Count < 2) || (Instance.mode != Mode.None)) {
			return;
		}
		var scene = Instance.sceneHistory[Instance.sceneHistory.Count - 2];
		ChangeScene(sceneCache, interval, finish, @out, @in, scene);
	}

	/// <summary>
	/// Only edit mode proceeds, which ExecuteInEditMode allows.
	/// </summary>
	private void Update() {
		if(Application.isPlaying) {
            return;
		}

		if(!update) {
			return;
		}

		update = false;

		RegisterSceneEffect();
	}

	/// <summary>
	/// Activates hidden children first because GetComponentsInChildren without arguments skips
	/// inactive objects, then hides every effect found.
	/// </summary>
	private void RegisterSceneEffect() {
		if(effectPool == null) {
			return;
		}
		for(int i = 0, max = effectPool.transform.childCount; i < max; i++) {
			var obj = effectPool.transform.GetChild(i);
			if((obj == null) || (obj.gameObject.activeSelf)) {
                continue;
            }

            obj.gameObject.SetActive(true);
		}

		sceneEffect = new List<SceneEffectBase>(effectPool.gameObject.GetComponentsInChildren<SceneEffectBase>());
        for(int i = 0, max = sceneEffect.Count; i < max; i++) {
			if(sceneEffect[i] == null) {
				continue;
			}
			sceneEffect[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Removes every list entry for this object, clears currentScene if it matches, then destroys
	/// it; callers ensure Instance exists.
	/// </summary>
	private static void DestroySceneObject(SceneBase scene) {
		if(scene == null) {
			return;
		}
        for(int i = Instance.sceneList.Count - 1; i >= 0; i--) {
			if((Instance.sceneList[i] == null) || (Instance.sceneList[i] != scene)) {
				continue;
			}
			Instance.sceneList.RemoveAt(i);
		}
		if(Instance.currentScene == scene) {
			Instance.currentScene = null;
		}
		GameObjectCustom.Destroy(scene.gameObject);
    }

    /// <summary>
    /// Keeps only the current scene: other cached objects are destroyed and history becomes its id
    /// alone, e.g. [Title, Select, Title] becomes [Title].
    /// </summary>
    public static void CleanCache() {
        if (Instance == null) {
            return;
        }
        if((Instance.sceneList != null) && (Instance.sceneList.Count > 0)) {
			for(int i = Instance.sceneList.Count - 1; i >= 0; i--) {
				if((Instance.sceneList[i] == null) || (Instance.sceneList[i] == Instance.currentScene)) {
					continue;
				}
				GameObjectCustom.Destroy(Instance.sceneList[i].gameObject);
			}
			Instance.sceneList = new List<SceneBase>();
			if (Instance.currentScene != null) {
				Instance.sceneList.Add(Instance.currentScene);
			}
		}
        Instance.sceneHistory = new List<Scene>();
        if (Instance.currentScene != null) { 
            Instance.sceneHistory.Add(Instance.currentScene.Scene);
        }
    }
}
