/*
 * The block is shown at full scale and solid when the game manager's switch state equals appearOn.
 * Otherwise it is shrunk to zero scale with a trigger collider, so balls pass through. This is
 * rechecked every frame.
 */
using UnityEngine;

public class BlockSwitch : MonoBehaviour {

	// スイッチの状態により表示/非表示を変更するブロック用スクリプト
	// 表示する状態をtrue/falseに。
	public bool appearOn;
	
	GameManager gMan;
		
	// 初期処理
	void Start () {
		gMan = GameObject.Find( "GameManager" ).GetComponent<GameManager>();	// ゲームマネージャー情報のコンポーネント取得
	}
	
	// 更新処理
	void Update () {
		if( gMan.GetSwitch() == appearOn )
		{
			// 表示
			transform.localScale = new Vector3( 1, 1, 1 );
			// 触られ判定をONにする
			collider2D.isTrigger = false;
		}
		else
		{
			// 非表示
			transform.localScale = new Vector3( 0, 0, 0 );
			// 触られ判定をOFFにする
			collider2D.isTrigger = true;
		}
	}
}
