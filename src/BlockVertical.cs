/*
 * This block moves up and down at speed units per second while the game is not paused, reversing
 * at y = -1.5 and y = 3.4. It registers one block and forwards hits to BlockBase.
 */
using UnityEngine;

public class BlockVertical : MonoBehaviour {

	BlockBase bBase;	// ブロック基礎情報

	public float speed = 0.5f;	// 縦移動スピード

	// 初期処理
	void Start () {
		bBase = GetComponent<BlockBase>();	// ブロック基礎情報のコンポーネント取得
		bBase.Init();
		// ブロックの数を増やす
		bBase.gMan.AddBlockNum();
	}
	
	// 更新処理
	void Update () {
		if( !bBase.gMan.GetPause() )
		{
			transform.position += new Vector3( 0, speed * Time.deltaTime, 0 );		// 上下に移動
		}
		// The bounds are checked even while paused; bBase sits on this object, so its transform is
		// this block's own.
		if( bBase.transform.position.y < -1.5f )	// 下端に当たったら
		{
			transform.position = new Vector3( transform.position.x, -1.5f, transform.position.z );
			speed = -speed;							// 逆に移動
		}
		else if( bBase.transform.position.y > 3.4f )// 上端に当たったら
		{
			transform.position = new Vector3( transform.position.x, 3.4f, transform.position.z );
			speed = -speed;							// 逆に移動
		}
		bBase.CheckPenetration();
	}

	// 当たった時の処理
	void OnCollisionEnter2D( Collision2D coll )
	{
		bBase.CollisionEnter2D(coll);
	}
	
	// 触れた時の処理（貫通用）
	void OnTriggerEnter2D( Collider2D coll ) 
	{
		bBase.TriggerEnter2D(coll);
	}
}
