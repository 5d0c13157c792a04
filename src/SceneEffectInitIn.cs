/*
 * Fades a UISprite from opaque to transparent, lowering alpha by speedPerFrame on each Update
 * until it reaches 0, then calling Finish. With no sprite or a zero speed, Play calls Finish at
 * once and Execute stops on the first frame.
 */
using UnityEngine;

public class SceneEffectInitIn : SceneEffectBase {
    [SerializeField]
    private UISprite sprite;
    [SerializeField]
    private float speedPerFrame;

    public override SceneEffect SceneEffect {
        get {
            return SceneEffect.InitIn;
        }
    }

    protected override void Play() {
        if ((sprite == null) || (speedPerFrame == 0f)) {
            Finish();
        } else {
            sprite.alpha = 1f;
        }

        update = Execute;
    }

    private System.Func<bool> update;
    private void Update() {
        if (update == null) {
            return;
        }

        if (update()) {
            update = null;
        }
    }
    private bool Execute() {
        if ((sprite == null) || (speedPerFrame == 0f)) {
            return true;
        }

        // Progress is counted in frames: with speedPerFrame 0.1, alpha reaches 0 after 10 Updates.
        sprite.alpha -= speedPerFrame;
        if (sprite.alpha <= 0f) {
            sprite.alpha = 0f;
            Finish();
            return true;
        }

        return false;
    }
}
