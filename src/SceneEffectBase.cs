using System;
using UnityEngine;

/// <summary>
/// A scene change effect. SceneManager plays it with a callback, which the effect's Finish calls
/// once it is done.
/// </summary>
public abstract class SceneEffectBase : MonoBehaviour {
    private Action finish;

    public abstract SceneEffect SceneEffect {
        get;
    }

    public void Play(Action finish) {
        this.finish = finish;
        Play();
    }

    protected abstract void Play();

    /// <summary>
    /// Calls the kept callback once.
    /// </summary>
    protected void Finish() {
        var callback = finish;
        finish = null;
        if (callback != null) {
            callback();
        }
    }
}
