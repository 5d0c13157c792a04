/*
 * Keeps the spare-ball stock and the count of balls in play, and pushes stock changes to the
 * BallNum display. ShotBall and DeadBall bracket each ball's life. Only losing the last ball in
 * play costs stock, resets the combo and notifies Score.
 */
using UnityEngine;

public class BallManager : MonoBehaviour {
private int ballNumDisp = 0;
public int ballNum = 3;
public float ballSpeed = 1;
    GameManager gMan;
    BallNum bNum;
    Score sc;
    int combo;
    public int AddComboScore=100;
	// Use this for initialization
	void Start () {
        gMan = GameObject.Find("GameManager").GetComponent<GameManager>();
        bNum = GameObject.Find("BallNum").GetComponent<BallNum>();
        bNum.SetNum(ballNum);
        sc = GameObject.Find("Score").GetComponent<Score>();
	}
	
	// Update is called once per frame
	void Update () {
	}
    public void AddBall()
    {
        ballNum++;
        bNum.SetNum(ballNum);
    }
    public void ShotBall()
    {
        ballNumDisp++;
    }
    public void DeadBall()
    {
        ballNumDisp--;
        if (ballNumDisp <= 0)
        {
            ballNum--;
            bNum.SetNum(ballNum);
            sc.Dead();
            combo = 0;
        }
        // With ballNum at 0 and one ball in play, losing it leaves -1 and triggers game over,
        // while the display clamps to 0.
        if(ballNum<0)
        {
            gMan.SetGameOver();
        }
    }
    public int GetBallNumDisp(){
        return ballNumDisp;
    }
    public int GetBallNum()
    {
        return ballNum;
    }
    public float GetBallSpeed()
    {
        return ballSpeed;
    }
    public int GetCombo()
    {
        return combo;
    }
    public void AddCombo()
    {
        combo += AddComboScore;
    }
}
