/*
 * Stages are built from character grids. GenerateBlock takes a stage number, clamps it to the last
 * entry of blockDataSet, and reads one character per cell of a 9 by 16 grid. For each recognised
 * character it instantiates a block or gimmick prefab at the cell's position and parents it under
 * this object. Start and Update do nothing, so nothing is built until GenerateBlock is called.
 */
using UnityEngine;

public class BlockGenerator : MonoBehaviour
{
    #region Model
    // 各ブロックの情報（名前とプレファブを結ぶ）
    [System.Serializable]
    public class Block
    {
        // 通常
        public GameObject normal;
        // 水平
        public GameObject horizontal;
        // 垂直
        public GameObject vertical;
        // 自立反映（分裂専用）
        public GameObject devisionP;
        // 攻撃
        public GameObject attack;
        // 不滅
        public GameObject unbreakable;
    };
    // ブロックのプレファブセット
    [SerializeField]
    Block block;
	
	// ギミック関連のクラス
	[System.Serializable]
	public class Gimmick
	{
		// バンパー
		public GameObject bumper;
		// ワープ穴
		public GameObject warp;
		// 矢印
		public GameObject arrow;
		// スイッチギミック
		public GameObject switchGimmick;
		// スイッチブロック
		public GameObject switchBlock;
		// 風車
		public GameObject windmmil;
	};
	// ギミックのプレファブセット
	[SerializeField]
	Gimmick gimmick;
	
    // 全体の構成数と範囲等を指定
    const int xNum = 9;		// 横列
    /// <summary>
    /// Cell x is baseX + spanX * column, so columns 0 to 8 run from -2 to 2.
    /// </summary>
    const int yNum = 16;		// 縦列
    const float spanX = 0.5f;	// 配置間隔
    const float baseX = -2;	// 基準位置
    /// <summary>
    /// Cell y is baseY + spanY * row, so rows 0 to 15 run from 3.25 down to -0.5.
    /// </summary>
    const float spanY = -0.25f;	// 配置間隔
    const float baseY = 3.25f;	// 基準位置
	
    // ブロックデータセット
    [SerializeField]
    private BlockDataSet blockDataSet;
	// ステージ番号
	private int stageIdx;
	// ワープ設置カウンター
	private int warp0Cnt = 0;
	/// <summary>
	/// Each warp index keeps at most two warps; these counters are never reset, so a later
	/// GenerateBlock on the same instance gets no more warps for an index that already reached two.
	/// </summary>
	private int warp1Cnt = 0;
	private int warp2Cnt = 0;

    #endregion
	
    #region View
    #endregion
	
    #region Controller
    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
    }
	
	public void GenerateBlock( int _stageIdx )
	{	
		stageIdx = _stageIdx;
		Debug.Log( "stageIdx:"+stageIdx.ToString() );
		int stageMaxIdx = 0;
		foreach( BlockData v in blockDataSet.list)	// ステージは切れ目なしを前提としてます
		{
			stageMaxIdx++;
		}
		// Only too-high numbers are clamped: with five stages, a request for 7 becomes 4.
		if( stageIdx > stageMaxIdx - 1 )	// セットされてるステージ情報の最終番号を超えてきたら
		{
			stageIdx = stageMaxIdx - 1;	// ステージ番号を補正してやる
		}
		string valueStr = string.Empty;
		GameObject objBody = null;
		Vector3 pos;
		Transform trans = gameObject.transform;

		for(int i = 0; i < yNum; i++)
		{
			for(int j = 0; j < xNum; j++)
			{
				// ブロックの絶対配置を計算
				pos = new Vector3(baseX + spanX * j, baseY+ spanY * i, -1.0f);
				// Each stage needs at least 16 rows of at least 9 characters, since Substring and
				// the row index throw on anything shorter.
				valueStr = blockDataSet.list[stageIdx].m_placement[i].Substring(j, 1);
				// 切り分けセットされた文字列により処理を分岐
				switch(valueStr)
				{
				case "1":
					objBody = Instantiate( block.normal, pos, Quaternion.identity ) as GameObject;
					break;
				case "2":
					objBody = Instantiate( block.horizontal, pos, Quaternion.identity ) as GameObject;
					break;
				case "3":
					objBody = Instantiate( block.vertical, pos, Quaternion.identity ) as GameObject;
					break;
				case "4":
					objBody = Instantiate( block.devisionP, pos, Quaternion.identity ) as GameObject;
					break;
				case "5":
					objBody = Instantiate( block.attack, pos, Quaternion.identity ) as GameObject;
					break;
				case "6":
					objBody = Instantiate( block.unbreakable, pos, Quaternion.identity ) as GameObject;
					break;
				case "7":
					objBody = Instantiate( gimmick.bumper, pos, Quaternion.identity ) as GameObject;
					break;
				case "8":
					// A third "8" cell still increments the counter but creates nothing.
					if( warp0Cnt < 2 )
					{
						objBody = Instantiate( gimmick.warp, pos, Quaternion.identity ) as GameObject;
						Warp warp = objBody.GetComponent<Warp>();
						warp.idx = 0;
					}
					warp0Cnt++;
					break;
				case "9":
					if( warp1Cnt < 2 )
					{
						objBody = Instantiate( gimmick.warp, pos, Quaternion.identity ) as GameObject;
						Warp warp = objBody.GetComponent<Warp>();
						warp.idx = 1;
					}
					warp1Cnt++;
					break;
				case "q":
					if( warp2Cnt < 2 )
					{
						objBody = Instantiate( gimmick.warp, pos, Quaternion.identity ) as GameObject;
						Warp warp = objBody.GetComponent<Warp>();
						warp.idx = 2;
					}
					warp2Cnt++;
					break;
				case "w":
					objBody = Instantiate( gimmick.arrow, pos, Quaternion.identity ) as GameObject;
					break;
				case "e":
					objBody = Instantiate( gimmick.switchGimmick, pos, Quaternion.identity ) as GameObject;
					break;
				case "r":
					objBody = Instantiate( gimmick.switchBlock, pos, Quaternion.identity ) as GameObject;
					break;
				case "t":
					// Cells "t" and "r" use the same prefab, but "t" sets appearOn to true, while
					// "r" keeps the prefab's own setting.
					objBody = Instantiate( gimmick.switchBlock, pos, Quaternion.identity ) as GameObject;
					BlockSwitch blockSwitch = objBody.GetComponent<BlockSwitch>();
					blockSwitch.appearOn = true;
					break;
				case "y":
					objBody = Instantiate( gimmick.windmmil, pos, Quaternion.identity ) as GameObject;
					break;
				default:
					break;
				}
				// ブロック生成後、配置場所をブロック生成地（BOXの場所）に設定してやる
				if( objBody != null )
				{
                    objBody.transform.parent = trans;
				}
			}
		}
	}
    #endregion
}
