/*
 * Moves a 2D ball whose velocity comes from an angle in degrees, so a z rotation of 0 sends it
 * straight up and 90 sends it left. Each frame it saves and restores its velocity around
 * GameManager pauses, removes itself once the game state leaves "none", and tints itself while the
 * Bar is in "Penetration". Collisions play a sound, end the ball on the dead line and push it off
 * near-axis paths.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

    public float speed = 1.0f;

    private GameManager gMan;

    private Bar bar;

    /// <summary>
    /// Seconds since the last arrow or warp trigger; both need at least 1 and reset it to 0.
    /// </summary>
    private float WarpCount = 0.0f;

    private bool PauseLast = false;
    private Vector2 velocity = new Vector2(0.0f, 0.0f);

    private SoundPlayer sp;

    // Use this for initialization
    void Start () {
        gMan = GameObject.Find("GameManager").GetComponent<GameManager>();
        bar = GameObject.Find("Bar").GetComponent<Bar>();

        float a = transform.rotation.eulerAngles.z;

        rigidbody2D.velocity = new Vector2(-speed * Mathf.Sin(Mathf.PI * a / 180f), speed * Mathf.Cos(Mathf.PI * a / 180f));
        sp = GetComponent<SoundPlayer>();
    }

    // Update is called once per frame
    void Update () {
        if (gMan.GetPause()) {
            // The velocity is saved only on the first paused frame, so later paused frames do not
            // overwrite it with the zero set below.
            if (!PauseLast) {
                velocity = rigidbody2D.velocity;
                rigidbody2D.velocity = new Vector2(0.0f, 0.0f);
            }
        } else {
            if (PauseLast) {
                rigidbody2D.velocity = velocity;
            }
        }
        PauseLast = gMan.GetPause();

        WarpCount += Time.deltaTime;

        if (gMan.GetState() != "none") {
            DestroyObject(gameObject);
        }

        
        if (bar.GetState() == "Penetration") {
            GetComponent<SpriteRenderer>().color = new Color(1f, 0.65f, 0.65f,1);
        } else {
            GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1);
        }

    }

    void OnCollisionEnter2D (Collision2D coll) {
        sp.Play();

        // The bottom wall takes the ball out of play.
        if (coll.gameObject.tag == "DeadLine") {
            DestroyObject(gameObject);
            GameObject.Find("BallManager").GetComponent<BallManager>().DeadBall();
        }

        // A vertical speed under 1 gets a downward force of 25 times speed, so the ball does not
        // keep sliding sideways.
        if (Mathf.Abs(rigidbody2D.velocity.y) < 1f) {
            rigidbody2D.AddForce(new Vector2(0f, speed * -25f));
        }

        if (Mathf.Abs(rigidbody2D.velocity.x) < 1f) {
            // A near-zero horizontal speed gets a push toward x = 0, e.g. rightward from x = -2.
            if (transform.position.x < 0.0f) {
                rigidbody2D.AddForce(new Vector2(speed * 25f, 0f));
            } else {
                rigidbody2D.AddForce(new Vector2(speed * -25f, 0f));
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll) {

        if (coll.gameObject.tag == "Arrow" && WarpCount >= 1.0f) {

            WarpCount = 0f;

            float a = coll.transform.localRotation.eulerAngles.z;
            rigidbody2D.velocity = new Vector2(-speed * Mathf.Sin(Mathf.PI * a / 180f), speed * Mathf.Cos(Mathf.PI * a / 180f));
        }
        if (coll.gameObject.tag == "Warp" && WarpCount >= 1.0f) {

            // Resetting here blocks any arrow or warp trigger met within the next second.
            WarpCount = 0f;

            Warp w = coll.GetComponent<Warp>();
            transform.position = w.GetPosBuddy();
        }
    }
}
