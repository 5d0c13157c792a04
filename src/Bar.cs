/*
 * Drives the player paddle: it follows the pointer horizontally, launches a ball when tapped with
 * none in play, and bounces balls at an angle set by where they strike. Touching tagged power-up
 * objects switches a string state (Attack, Penetration, Adsorption or Expand). That state ends
 * after 15 seconds of unpaused time, or at once when no ball is in play. In Adsorption, balls that
 * hit are held in fixed-size arrays and released together. BallManager and GameManager are looked
 * up by name in Start, and each launch is reported through BallManager.ShotBall.
 */
using UnityEngine;

public class Bar : MonoBehaviour {

    string state = "none";
    float posY;
    Vector2 TouchPos;
    BallManager bMan;
    GameManager gMan;
    float count;
    float ScaleX;
    float ScaleXBase;
    float ScaleXTarget;
    bool catchBall;
    int catchCollIdx;
     float[] posXBall = new float[1];
    Collision2D[] catchColl = new Collision2D[1];
    bool init = true;
    float avoidCount;
    bool Damage;
    float DamageCount;
    [SerializeField]
     GameManager gameManager;
    GameObject temp;
    GameObject Emergence;
    [SerializeField]
    GameObject bullet;
    public float shotSpan = 0.5f;
    float shotCount;
    SoundPlayer sp;
    [SerializeField]
    GameObject ball;
    [SerializeField]
    GameObject emergence;
	// Use this for initialization
	void Start () {
        // Ten slots cap how many balls Adsorption can hold at once, and the checks against 10
        // below depend on this size.
        posXBall = new float[10];
        catchColl=new Collision2D[10];
        bMan=GameObject.Find("BallManager").GetComponent<BallManager>();
        gMan=GameObject.Find("GameManager").GetComponent<GameManager>();
        posY = transform.position.y;
        ScaleX = transform.localScale.x;
        ScaleXBase=transform.localScale.x;
        // The base width comes from the scene scale, and Expand targets 1.5 times it.
        ScaleXTarget = transform.localScale.x;
        sp = GetComponent<SoundPlayer>();
	}
	
	// Update is called once per frame
    void Update()
    {
        if (!gMan.GetPause())
        {
            // count times the current power-up and also feeds Lerp below, while avoidCount keeps
            // just-released balls from being caught again at once.
            count += Time.deltaTime;
            avoidCount += Time.deltaTime;
        }
        // Lerp clamps its factor to 0..1, so after count is reset the width reaches its target
        // within about one second.
        ScaleX = Mathf.Lerp(ScaleX, ScaleXTarget, count);
        transform.localScale = new Vector3(ScaleX, transform.localScale.y, transform.localScale.z);
        // Any state other than Expand pulls the width back to the base.
        if (state != "Expand")
        {
            ScaleXTarget = ScaleXBase;
        }

        if (catchBall && gMan.GetState() == "none")
        {
            for (int i = 0; i < catchCollIdx; i++)
            {
                // Held balls ride with the paddle, each at its stored horizontal offset and 0.2
                // units above it.
                catchColl[i].transform.position = new Vector3(transform.position.x + posXBall[i], transform.position.y + 0.2f, catchColl[i].transform.position.z);
            }
            // Balls stay held while the button is not released, the state is still Adsorption and
            // a slot remains; otherwise they launch only if the pointer lies within 0.5 units of
            // the paddle centre.
            if (!Input.GetMouseButtonUp(0) && state == "Adsorption" && catchCollIdx < 10) { }
            else
            {
                Vector2 MousePos = Input.mousePosition;
                Vector2 pos = Camera.main.ScreenToWorldPoint(MousePos);
                if (pos.x > this.transform.position.x - 0.5f)
                {
                    if (pos.x < this.transform.position.x + 0.5f)
                    {
                        if (pos.y > this.transform.position.y - 0.5f)
                        {
                            if (pos.y < this.transform.position.y + 0.5f)
                            {
                                for (int i = 0; i < catchCollIdx; i++)
                                {
                                    // The offset scaled by 1.5 becomes an angle in radians from
                                    // vertical; an offset of 0.2 gives 0.3 rad, so velocity is
                                    // about (0.30, 0.96) times ballSpeed.
                                    posXBall[i] *= 1.5f;
                                    float ballSpeed = bMan.GetBallSpeed();
                                    catchColl[i].gameObject.rigidbody2D.isKinematic = false;
                                    catchColl[i].gameObject.rigidbody2D.velocity = new Vector2(ballSpeed * Mathf.Sin(posXBall[i]), ballSpeed * Mathf.Cos(posXBall[i]));
                                    catchBall = false;
                                    catchColl[i] = null;
                                    // Resetting avoidCount makes capture wait 0.5 seconds again.
                                    avoidCount = 0;
                                }
                                catchCollIdx = 0;
                            }
                        }
                    }
                }
            }
        }

        if (state == "Attack")
        {
            shotCount += Time.deltaTime;
            // While Attack lasts, a bullet spawns every shotSpan seconds, rotated 90 degrees and
            // parented beside the paddle.
            if (shotCount >= shotSpan)
            {
                shotCount = 0;
                GameObject temp = Instantiate(bullet, transform.position, Quaternion.Euler(0,0,90)) as GameObject;
                temp.transform.parent = this.gameObject.transform.parent;
             }
        }
        // After 15 seconds of unpaused time, any power-up ends and the width target returns to
        // base.
        if(state!="none"&&count>=15)
        {
            count = 0;
            ScaleXTarget = ScaleXBase;
            state = "none";
        }
        if (gMan.GetState() == "none")
        {
            // With no ball in play the power-up is dropped, so the next launch starts in the plain
            // state.
            if (bMan.GetBallNumDisp() <= 0)
            {
                state = "none";
                count = 0;
            }
            if (Input.GetMouseButtonUp(0))
            {
                // A launch needs no ball in play and a release within 0.5 units of the paddle
                // centre; the ball spawns 0.4 above it at z -1, turned 45 degrees.
                if (bMan.GetBallNumDisp() <= 0)
                {
                    Vector2 MousePos = Input.mousePosition;
                    Vector2 pos = Camera.main.ScreenToWorldPoint(MousePos);
                    if (pos.x > this.transform.position.x - 0.5f)
                    {
                        if (pos.x < this.transform.position.x + 0.5f)
                        {
                            if (pos.y > this.transform.position.y - 0.5f)
                            {
                                if (pos.y < this.transform.position.y + 0.5f)
                                {
                                    Vector3 vec = this.transform.position;
                                    vec.z = -1;
                                    vec.y += 0.4f;
                                    temp = Instantiate(ball, vec, Quaternion.Euler(0, 0, 45)) as GameObject;
                                    temp.transform.parent = this.gameObject.transform.parent;
                                    bMan.ShotBall();
                                    // Only the first launch calls Play on the serialized
                                    // GameManager, and only if one is assigned.
                                    if (init)
                                    {
                                        init = false;
                                        if (gameManager != null)
                                        {
                                            gameManager.Play();
                                        }
                                    }
                                }
                            }
                        }
                    }
               }
            }
            // Undamaged and unpaused, a held button moves the paddle's x to the pointer; damage
            // freezes movement until DamageCount passes one second.
            if (!Damage&&!gMan.GetPause())
            {
                if (Input.GetMouseButton(0))
                {
                    Vector2 MousePos = Input.mousePosition;
                    TouchPos = Camera.main.ScreenToWorldPoint(MousePos);
                    transform.position = new Vector3(TouchPos.x, transform.position.y, transform.position.z);
                }
            }
            else if (Damage == true)
            {
                DamageCount += Time.deltaTime;
                if (DamageCount > 1)
                {
                    Damage = false;
                    DamageCount = 0;
                }
            }
        }
        // Clamps x to plus or minus 2.25, also resetting y to the starting height and z to 0.
        if (transform.position.x > 2.25f)
        {
            transform.position = new Vector3(2.25f, posY, 0);
        }
        else if (transform.position.x < -2.25f)
        {
            transform.position = new Vector3(-2.25f, posY, 0);
        }
	}
    void OnCollisionEnter2D(Collision2D coll)
    {
        // Each power-up object is destroyed on contact; four of them set the state and reset
        // count, restarting the 15-second window.
        if (coll.gameObject.tag == "Attack")
        {
            DestroyObject(coll.gameObject);
            state = "Attack";
            count = 0;
            sp.Play();
        }
        if (coll.gameObject.tag == "Emergence")
        {
            DestroyObject(coll.gameObject);
            // Only one Emergence object exists at a time, so another pickup while it exists just
            // plays the sound.
            if (Emergence == null)
            {
                Emergence = Instantiate(emergence) as GameObject;
                Emergence.transform.parent = this.gameObject.transform.parent;
            }
            sp.Play();
        }
        if (coll.gameObject.tag == "Penetration")
        {
            DestroyObject(coll.gameObject);
            state = "Penetration";
            count = 0;
            sp.Play();
        }
        if(coll.gameObject.tag=="Up")
        {
            DestroyObject(coll.gameObject);
            bMan.AddBall();
            sp.Play();
        }
        if (coll.gameObject.tag == "Adsorption")
        {   
            DestroyObject(coll.gameObject);
            state = "Adsorption";
            count = 0;
            sp.Play();
        }
        if (coll.gameObject.tag == "Division")
        {
            DestroyObject(coll.gameObject);
            // Spawns two balls 0.05 either side of the paddle centre, turned +45 and -45 degrees,
            // each counted by ShotBall.
            Vector3 vec = this.transform.position;
            vec.y += 0.4f;
            vec.x+=0.05f;
            vec.z = -1;
            temp = Instantiate(ball, vec, Quaternion.Euler(0, 0, 45)) as GameObject;
            temp.transform.parent = this.gameObject.transform.parent;
            bMan.ShotBall();
            vec.x -= 0.1f;
            temp = Instantiate(ball, vec, Quaternion.Euler(0, 0, -45)) as GameObject;
            temp.transform.parent = this.gameObject.transform.parent;
            bMan.ShotBall();
            sp.Play();
        }
        if(coll.gameObject.tag=="Expand")
        {
            DestroyObject(coll.gameObject);
            count = 0;
            ScaleXTarget = ScaleXBase * 1.5f;
            state = "Expand";
            sp.Play();
        }
        if (coll.gameObject.tag == "Ball")
        {
            if (state != "Adsorption")
            {
                // The hit offset times 1.5 gives radians from vertical; a hit 0.5 right of centre
                // gives 0.75 rad, so velocity is about (0.68, 0.73) times ballSpeed.
                float angle = (coll.gameObject.transform.position.x - this.transform.position.x) * 1.5f;
                float ballSpeed = bMan.GetBallSpeed();
                coll.gameObject.rigidbody2D.velocity = new Vector2(ballSpeed * Mathf.Sin(angle), ballSpeed * Mathf.Cos(angle));
            }
            else if (state == "Adsorption" && avoidCount >= 0.5f && catchCollIdx < 10)
            {
                // Capture needs 0.5 seconds since the last release and a free slot; the stored
                // offset keeps the ball's place and later sets its launch angle.
                posXBall[catchCollIdx] = coll.gameObject.transform.position.x - this.transform.position.x;
                coll.gameObject.rigidbody2D.isKinematic = true;
                catchBall=true;
                catchColl[catchCollIdx] = coll;
                catchCollIdx++;
            }
        }
    }
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Ball")
        {
            // Trigger contacts always use the angled bounce, whatever the state.
            float angle = (coll.gameObject.transform.position.x - this.transform.position.x) * 1.5f;
            float ballSpeed = bMan.GetBallSpeed();
            coll.gameObject.rigidbody2D.velocity = new Vector2(ballSpeed * Mathf.Sin(angle), ballSpeed * Mathf.Cos(angle));
        }
    }
    public string GetState()
    {
        return state;
    }
    public void SetDamage()
    {
        // Restarts the one-second movement freeze and plays the Damage animation.
        Damage = true;
        DamageCount = 0;
        animation.Play("Damage");
    }
}
