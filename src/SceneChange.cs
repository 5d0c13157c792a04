/*
 * Serializable scene change request; ChangeScene calls Interval mid-change and Finish after the in
 * effect.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneChange {

    public Scene[] scene;
    public SceneCache sceneCache;

    public SceneEffect @out;
    public SceneEffect @in;

    public virtual void Interval() {

    }

    public virtual void Finish() {

    }
}
