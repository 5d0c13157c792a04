/*
 * Button that submits its serialized SceneChange once per enable, ignoring repeat clicks until
 * OnEnable resets it.
 */
using UnityEngine;

public class SceneChangeButton : MonoBehaviour {

    [SerializeField]
    private SceneChange sceneChange;

    private bool init = true;
	private void OnEnable() {
        init = true;
    }

	private void OnClick() {
        if (!init) {
            return;
        }

        init = false;

        SceneManager.ChangeScene(sceneChange);
	}
}
