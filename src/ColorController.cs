/*
 * Makes a sprite's color drift at random around a base color. Every ChangeCount seconds each
 * channel gets a new target within its base plus or minus Difference, clamped to 0–1, and every
 * frame lerps the current channels toward those targets by count / ChangeCount.
 */
using UnityEngine;

public class ColorController : MonoBehaviour {
    public float RedBase = 0.8f;
    public float GreenBase = 0.8f;
    public float BlueBase = 0.8f;
    public float Alpha = 1.0f;

    public float Difference = 0.2f;

    private float RedTarget = 1.0f;
    private float GreenTarget = 1.0f;
    private float BlueTarget = 1.0f;

    private float Red = 1.0f;
    private float Green = 1.0f;
    private float Blue = 1.0f;

    public float ChangeCount = 1.0f;
    private float count = 0.0f;

    // Use this for initialization
    void Start () {
        // A zero or negative period would make count / ChangeCount divide by zero or run
        // backwards, so it becomes 0.1.
        if (ChangeCount <= 0.0f) ChangeCount = 0.1f;

    }
	
    // Update is called once per frame
    void Update () {
        count += Time.deltaTime;

        if (count >= ChangeCount) {
            count = 0;
            // With base 0.8 and Difference 0.2 the target falls in 0.6–1.0.
            RedTarget = Random.Range(RedBase - Difference, RedBase + Difference);
            if (RedTarget < 0.0f) RedTarget = 0.0f;
            if (RedTarget > 1.0f) RedTarget = 1.0f;
            GreenTarget = Random.Range(GreenBase - Difference, GreenBase + Difference);
            if (GreenTarget < 0.0f) GreenTarget = 0.0f;
            if (GreenTarget > 1.0f) GreenTarget = 1.0f;
            BlueTarget = Random.Range(BlueBase - Difference, BlueBase + Difference);
            if (BlueTarget < 0.0f) BlueTarget = 0.0f;
            if (BlueTarget > 1.0f) BlueTarget = 1.0f;
        }

        // The lerp starts from the current value while t grows from 0 after each pick, so the
        // color closes in on the target faster as the period runs.
        Red = Mathf.Lerp(Red, RedTarget, count / ChangeCount);
        Green = Mathf.Lerp(Green, GreenTarget, count / ChangeCount);
        Blue = Mathf.Lerp(Blue, BlueTarget, count / ChangeCount);

        GetComponent<SpriteRenderer>().color = new Color(Red, Green, Blue, Alpha);

    }
}
