// Stand-in for the Unity engine: the built-in components the scripts use. There is no physics,
// rendering or sound: these keep their state for the scripts and the host to read.
namespace UnityEngine {
    public class Rigidbody2D : Component {
        private const float FixedDeltaTime = 0.02f;

        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }

        // A force acts on a mass of 1 for one physics step, as Unity's default ForceMode2D.Force.
        public void AddForce(Vector2 force) {
            velocity = velocity + force * FixedDeltaTime;
        }
    }

    public class Collider2D : Component {
        public bool isTrigger { get; set; }
    }

    public class Collision2D {
        public Collision2D(GameObject other) {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class SpriteRenderer : Component {
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component {
        public string text { get; set; }
    }

    public class Animation : Component {
        private string playing;

        public bool Play(string animation) {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name) {
            return playing == name;
        }
    }

    public class AudioSource : Component {
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }
    }
}
