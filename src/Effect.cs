/*
 * Fades a sprite's alpha from startAlpha to 0 over countLimit seconds, keeping its RGB; with
 * countLimit 0.5 it is at half startAlpha after 0.25 s.
 */
using UnityEngine;

public class Effect : MonoBehaviour {

    public float countLimit = 0.5f;
    public float startAlpha = 1.0f;
    private float count = 0.0f;

    private float alpha = 0.0f;

	// Use this for initialization
	void Start () {
        alpha = startAlpha;
	}
	
	// Update is called once per frame
	void Update () {
        count += Time.deltaTime;

        // Mathf.Lerp clamps t to 1, so alpha stays 0 after countLimit.
        alpha = Mathf.Lerp(startAlpha, 0.0f, count / countLimit);
        Color color = GetComponent<SpriteRenderer>().color;
        color.a = alpha;
        GetComponent<SpriteRenderer>().color = color;
	}
}
