/*
 * Works as a block that fires: like Block it sets up its BlockBase and registers with the
 * GameManager, and it passes collisions and penetration checks to BlockBase. While at least one
 * ball is in play it fires a bullet every AttackCount seconds, turned 90 degrees and parented
 * beside the block.
 */
using UnityEngine;

public class BlockAttack : MonoBehaviour {
    float Count;
    GameObject temp;
    BlockBase bBase;
    [SerializeField]
    GameObject bullet;
    public float AttackCount=1;
	// Use this for initialization
	void Start () {
        bBase = GetComponent<BlockBase>();
        bBase.Init();
        bBase.gMan.AddBlockNum();
	}
	
	// Update is called once per frame
	void Update () {
        if (bBase.bMan.GetBallNumDisp() > 0)
        {
            Count += Time.deltaTime;
        }
        if (Count >= AttackCount)
        {   
            Count = 0;
            temp = Instantiate(bullet, transform.position, Quaternion.Euler(0, 0, 90)) as GameObject;
            if (temp != null)
            {
                temp.transform.parent = this.gameObject.transform.parent;
            }
        }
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
