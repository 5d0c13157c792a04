using UnityEngine;

public class Score : MonoBehaviour {
    int num;
    // Lives lost so far; the score itself is kept, as the stage ends with it.
    int deadNum;

	// Update is called once per frame
	void Update () {
        TextMesh text = (TextMesh)this.gameObject.GetComponent("TextMesh");
        text.text = "SCORE:" + num.ToString();
	}
    public void AddNum(int _num)
    {
        num += _num;
    }
    public void Dead()
    {
        deadNum++;
    }
}
