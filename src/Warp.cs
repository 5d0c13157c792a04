using UnityEngine;

/// <summary>
/// Warp hole. Two holes with the same idx, placed by BlockGenerator under the same parent, are a
/// pair.
/// </summary>
public class Warp : MonoBehaviour {
    public int idx;

    /// <summary>
    /// The position of the other hole with the same idx, or this one's when it has no pair.
    /// </summary>
    public Vector3 GetPosBuddy()
    {
        foreach (Warp w in transform.parent.gameObject.GetComponentsInChildren<Warp>())
        {
            if (w != this && w.idx == idx)
            {
                return w.transform.position;
            }
        }
        return transform.position;
    }
}
