/*
 * Each block's durability and score value live here, along with the hit handling that the block
 * scripts on the same object forward their collision and trigger events to. Init must run first,
 * since it looks up the game manager, score, ball manager and bar by object name and takes the
 * sound player from this object. On the hit that brings life to exactly zero, the block is
 * destroyed, the remaining-block count drops, score is added using the current combo, and an item
 * may drop by a weighted random draw.
 */
using UnityEngine;

public class BlockBase : MonoBehaviour {

	public GameManager gMan;
	Score sc;
	public BallManager bMan;
	Bar bar;
	SoundPlayer sp;
	[System.Serializable]
	public class Item
	{
		public GameObject expand;		// 拡大
		public GameObject division;		// 分裂
		public GameObject adsorption;	// 吸着
		public GameObject up;			// 得点Up
		public GameObject penetration;	// 貫通
		public GameObject emergence;	// 全方位
		public GameObject attack;		// 攻撃
	};
	[SerializeField]
	Item item;
	
	public int score = 100;			// このブロックの獲得ノーマルスコア
	public int life = 1;			// ブロックの耐久値

	// 排出するアイテムの確率ディレード
	public enum ObjectRate {
		/// <summary>
		/// These values are relative weights, not indices; they sum to 109, so None comes up 73
		/// times in 109 and Up once in 109.
		/// </summary>
		None		= 73,
		Expand		= 10,
		Division	= 6,
		Adsorption	= 3,
		Up		    = 1,
		Penetration = 4,
		Emergence	= 7,
		Attack		= 5,
	};

	// アイテム排出ランダム用関数
	ObjectRate RandomObject()
	{
		// Both loops visit the same set of enum values, so the bands built in the second loop
		// exactly cover 0 up to the total.
		int max = 0;
		//enumの値全て足してる.
		foreach( ObjectRate tmp in System.Enum.GetValues( typeof( ObjectRate ) )) max +=  (int)tmp;
		int num = 0;
		// The integer overload of Random.Range excludes its upper bound, so the draw is 0 to 108
		// and reuses max.
		max = Random.Range( 0, max );
		foreach( ObjectRate tmp in System.Enum.GetValues( typeof( ObjectRate ) ))
		{
			//抽選.
			if( num <= max && max < num + (int)tmp ) return tmp;
			num += (int)tmp;
		}
		// This is reached only if the draw lands outside every band, which the range above rules
		// out.
		return ObjectRate.None;
	}

	/// <summary>
	/// The block scripts call this from their Start before using any other member, so gMan, sc,
	/// bMan, bar and sp are set by then.
	/// </summary>
	public void Init()
	{
		gMan = GameObject.Find( "GameManager" ).GetComponent<GameManager>();
		sc = GameObject.Find( "Score" ).GetComponent<Score>();
		bMan = GameObject.Find( "BallManager" ).GetComponent<BallManager>();
		//全体をぶち壊すアイテム来た時用にバーも返す
		bar = GameObject.Find("Bar").GetComponent<Bar>();
		sp = gameObject.GetComponent<SoundPlayer> ();
	}

	public void CheckPenetration()
	{
		// The block scripts call this every frame, so a block follows the bar's state within one
		// frame; while it is a trigger, hits arrive through TriggerEnter2D instead of
		// CollisionEnter2D.
		if( bar.GetState() == "Penetration" )	// 貫通状態なら
		{
			collider2D.isTrigger = true;		// 貫通状態
		}
		else
		{
			collider2D.isTrigger = false;		// 通常状態
		}
	}

	// 当たった時の処理
	public void CollisionEnter2D( Collision2D coll )
	{
		if( coll.gameObject.tag == "Ball" || coll.gameObject.tag == "BulletPlayer" )	// ボールかプレイヤーの弾なら
		{
			life--;		// 耐久値を減らす
			// The test is exact equality: a block whose life starts at zero or below is never
			// destroyed here, and extra hits in the same frame push life negative without paying
			// out twice.
			if( life == 0 )	//  耐久値が0になったら
			{
				DestroyObject( gameObject );		// 消す
				gMan.DeleteBlockNum();			// 残ブロック数を減らす
				// The combo is read before AddCombo raises it, so with score 100 and combo 3 this
				// adds 103.
				sc.AddNum( score + bMan.GetCombo() );	// スコアを加算
				bMan.AddCombo();		// コンボ数を加算
				// DestroyObject takes effect at the end of the frame, so the item still spawns at
				// this block's position.
				SetItem();			// ドロップアイテム設定
				sp.Play();		// 効果音再生
			}
		}
	}

	/// <summary>
	/// This mirrors CollisionEnter2D for blocks whose collider is a trigger during penetration.
	/// </summary>
	public void TriggerEnter2D( Collider2D coll ) 
	{
		if( coll.gameObject.tag == "Ball" || coll.gameObject.tag == "BulletPlayer" )		// ボールかプレイヤーの弾なら
		{
			life--;		// 耐久値を減らす
			if( life == 0 )	// 耐久値が0になったら
			{
				DestroyObject( gameObject );		// 消す
				gMan.DeleteBlockNum();			// 残ブロック数を減らす
				sc.AddNum( score + bMan.GetCombo() );	// スコアを加算
				bMan.AddCombo();		// コンボ数を加算
				SetItem();			// ドロップアイテム設定
				sp.Play();		// 効果音再生
			}
		}
	}
	
	// ドロップアイテム設定
	// ここでランダムに選ばれたアイテムを出現させます
	void SetItem()
	{
		// ランダムでアイテム取得
		ObjectRate obj = RandomObject();
		Vector3 pos = transform.position;
		pos.z = -0.5f;
		GameObject objBody = null;
		switch( obj )
		{
		case ObjectRate.None:		
			break;
		case ObjectRate.Expand:		// 拡大
			objBody = Instantiate(item.expand, pos, Quaternion.identity) as GameObject;
			break;
		case ObjectRate.Division:	// 分裂
			objBody = Instantiate( item.division, pos, Quaternion.identity ) as GameObject;
			break;
		case ObjectRate.Adsorption:	// 吸着
			objBody = Instantiate( item.adsorption, pos, Quaternion.identity ) as GameObject;
			break;
		case ObjectRate.Up:			// 得点Up
			objBody = Instantiate( item.up, pos, Quaternion.identity ) as GameObject;
			break;
		case ObjectRate.Penetration:	// 貫通
			objBody = Instantiate( item.penetration, pos, Quaternion.identity ) as GameObject;
			break;
		case ObjectRate.Emergence:	// 全方位
			objBody = Instantiate( item.emergence, pos, Quaternion.identity ) as GameObject;
			break;
		case ObjectRate.Attack:		// 攻撃
			objBody = Instantiate( item.attack, pos, Quaternion.identity ) as GameObject;
			break;
		}
		// アイテムが存在するなら
		if ( objBody != null )
		{
			// The item goes under the block's parent rather than the block, so it outlives the
			// destroyed block.
			objBody.transform.parent = gameObject.transform.parent;
		}
	}
}
