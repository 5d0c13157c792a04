/*
 * The bullet moves downward at speed units per second while the game is not paused. If it hits an
 * object tagged Bar, it calls the bar's SetDamage and removes itself. If it hits an object tagged
 * DeadLine, it only removes itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	GameManager gMan;
	Bar bar;
	public float speed = 5.0f;	// 移動速度（下に移動）

	// 初期処理
	void Start () {
		gMan = GameObject.Find( "GameManager" ).GetComponent<GameManager>();	// ゲームマネージャー情報のコンポーネント取得
		bar = GameObject.Find( "Bar" ).GetComponent<Bar>();		// バー情報のコンポーネント取得
	}
	
	// 更新処理
	void Update () {
		if( !gMan.GetPause() )
		{
			// The negated speed makes a positive speed move the bullet down the screen.
			transform.position += new Vector3(0, -speed * Time.deltaTime, 0);		// 移動処理
		}
	}
	
	// 当たった時の処理
	void OnCollisionEnter2D( Collision2D coll )
	{
		if( coll.gameObject.tag == "Bar" )				// プレイヤーだったら
		{
			bar.SetDamage();							// ダメージ処理
			DestroyObject( gameObject );				// 自身は消える
		}
		// This test is separate from the Bar test, so each tag is checked on every collision.
		if( coll.gameObject.tag == "DeadLine" )			// 壁（下側）だったら
		{
			DestroyObject( gameObject );				// 自身は消える
		}
	}
}
