/*
 * Effect that plays nothing and reports finished at once.
 */
using UnityEngine;

public class SceneEffectInitOut : SceneEffectBase {

    public override SceneEffect SceneEffect {
        get {
            return SceneEffect.InitOut;
        }
    }

    protected override void Play() {
        Finish();
    }
}
