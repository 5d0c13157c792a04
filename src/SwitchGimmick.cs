using UnityEngine;

/// <summary>
/// スイッチギミック: a ball hitting it flips GameManager's switch, which shows or hides the switch
/// blocks.
/// </summary>
public class SwitchGimmick : MonoBehaviour {

	GameManager gMan;

	void Start () {
		gMan = GameObject.Find( "GameManager" ).GetComponent<GameManager>();
	}

	void OnCollisionEnter2D( Collision2D coll )
	{
		if( coll.gameObject.tag == "Ball" )
		{
			gMan.ChangeSwitch();
		}
	}
}
