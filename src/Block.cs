using UnityEngine;

public class Block : MonoBehaviour {
    BlockBase bBase;
	// Use this for initialization
	void Start () {
        bBase = GetComponent<BlockBase>();
        // Init must run before gMan is used, because bBase sets it up there.
        bBase.Init();
        bBase.gMan.AddBlockNum();
	}
	
	// Update is called once per frame
	void Update () {
        // Runs every frame so the block follows the paddle's Penetration state.
        bBase.CheckPenetration();
	}
    void OnCollisionEnter2D(Collision2D coll)
    {
        bBase.CollisionEnter2D(coll);
    }
    void OnTriggerEnter2D(Collider2D coll)
    {
        bBase.TriggerEnter2D(coll);
    }

}
