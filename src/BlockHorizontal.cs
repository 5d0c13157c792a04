/*
 * This block moves left and right at speed units per second while the game is not paused,
 * reversing at x = 2 and x = -2. It registers one block with the game manager, and forwards all
 * hits to BlockBase.
 */
using UnityEngine;

public class BlockHorizontal : MonoBehaviour {

	BlockBase bBase;	// ブロック基礎情報

	public float speed = 1.0f;	// 横移動スピード
	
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
			transform.position += new Vector3( speed * Time.deltaTime, 0, 0 );		// 左右に移動
			// The position is clamped before reversing, so an overshoot such as x 2.03 snaps back
			// to 2 and the next frame moves left.
			if( transform.position.x > 2.0f )			// 右の画面端に当たったら
			{
				speed = -speed;						// 逆に移動
				transform.position = new Vector3( 2.0f, transform.position.y, transform.position.z );
			}
			else if( transform.position.x < -2.0f )		// 左の画面端に当たったら
			{
				speed = -speed;						// 逆に移動
				transform.position = new Vector3( -2.0f, transform.position.y, transform.position.z );
			}
		}
		// The penetration check runs even while paused.
		bBase.CheckPenetration();
	}

	// 当たた時の処理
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
