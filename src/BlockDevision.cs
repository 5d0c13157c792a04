/*
 * This block forwards ball and player-bullet hits to BlockBase and spawns a copy of the division
 * prefab at its own position on every such hit, not only the one that destroys it. The copy is
 * placed under the block's own parent. At start it adds five to the game manager's block count
 * instead of one.
 */
using UnityEngine;

public class BlockDevision : MonoBehaviour {

	BlockBase bBase;	// ブロック基礎情報
	[SerializeField]
	GameObject division;	// 分裂反映ブロック
	
	void Start () {
		bBase = GetComponent<BlockBase>();		// ブロック基礎情報のコンポーネント取得
		bBase.Init ();
		// ブロックの数を増やす
		for( int i = 0; i < 5; i++ )
		{
			// Five separate increments are made here because AddBlockNum raises the count by one
			// per call.
			bBase.gMan.AddBlockNum();
		}
	}
	
	// 更新処理
	void Update () {
		bBase.CheckPenetration();
	}
	
	// 当たった時の処理
	void OnCollisionEnter2D( Collision2D coll )
	{
		// ブロックを消すかどうか
		if( coll.gameObject.tag == "Ball" || coll.gameObject.tag == "BulletPlayer" )
		{
			bBase.CollisionEnter2D(coll);
			// The spawn runs even when this hit leaves life above zero, so every hit yields
			// another object.
			GameObject objBody = Instantiate( division, transform.position, transform.rotation ) as GameObject;
			if( objBody != null )
			{
				objBody.transform.parent = gameObject.transform.parent;
			}
		}
	}
	
	// 触れた時の処理（貫通用）
	void OnTriggerEnter2D( Collider2D coll ) 
	{
		// ブロックを消すかどうか
		if( coll.gameObject.tag == "Ball" || coll.gameObject.tag == "BulletPlayer" )
		{
			bBase.TriggerEnter2D(coll);
			GameObject objBody = Instantiate( division, transform.position, transform.rotation ) as GameObject;
			if( objBody != null )
			{
				objBody.transform.parent = gameObject.transform.parent;
			}
		}
	}
}
