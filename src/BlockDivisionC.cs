using UnityEngine;

/// <summary>
/// 分裂反映ブロック用スクリプト
/// </summary>
public class BlockDivisionC : MonoBehaviour {

	BlockBase bBase;	// ブロック基礎情報

	// 初期処理
	void Start () {
		// Unlike the other block scripts, Start adds nothing to the remaining-block count.
		bBase = GetComponent<BlockBase>();		// ブロック基礎情報のコンポーネント取得
		bBase.Init ();
	}
	
	// 更新処理
	void Update () {
		bBase.CheckPenetration();
	}
	
	// 当たった時の処理
	void OnCollisionEnter2D( Collision2D coll )
	{
		// ブロックを消すかどうか
		bBase.CollisionEnter2D(coll);
	}
	
	// 触れた時の処理（貫通用）
	void OnTriggerEnter2D( Collider2D coll ) 
	{
		// ブロックを消すかどうか
		bBase.TriggerEnter2D(coll);
	}
}
