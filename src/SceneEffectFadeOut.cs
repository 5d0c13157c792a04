/*
 * Fades a UISprite from transparent to opaque, raising alpha by speedPerFrame on each Update until
 * it reaches 1, then calling Finish. With no sprite or a zero speed, Play calls Finish at once and
 * Execute stops on the first frame.
 */
using UnityEngine;

public class SceneEffectFadeOut : SceneEffectBase {
    [SerializeField]
    private UISprite sprite;
    [SerializeField]
    private float speedPerFrame;

    public override SceneEffect SceneEffect {
        get {
            return SceneEffect.FadeOut;
        }
    }

    protected override void Play() {
        if ((sprite == null) || (speedPerFrame == 0f)) {
            Finish();
        } else {
            sprite.alpha = 0f;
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

        // Progress is counted in frames: with speedPerFrame 0.05, alpha reaches 1 after 20
        // Updates, so duration follows frame rate.
        sprite.alpha += speedPerFrame;
        if (sprite.alpha >= 1f) {
            sprite.alpha = 1f;
            Finish();
            return true;
        }

        return false;
    }
}
