// Stand-in for NGUI's UISprite: only the alpha that the scene effects fade. Nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour {
    public float alpha { get; set; } = 1f;
}
