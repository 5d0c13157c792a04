using UnityEngine;

public class BallNum : MonoBehaviour {
    int num;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        // Text is refreshed every frame from num, so SetNum only needs to store the value.
        TextMesh text = (TextMesh)this.gameObject.GetComponent("TextMesh");
        text.text = "BALL:" + num.ToString();
	}
    public void SetNum(int _num)
    {
        num = _num;
        // Clamped for display only, so the last-life case shows BALL:0 instead of BALL:-1.
        if(num<0)
        {
            num = 0;
        }
    }
}
