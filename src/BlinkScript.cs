using UnityEngine;

public class BlinkScript : MonoBehaviour {
    private SpriteRenderer spriteRenderer;
    public Color color;

	// Use this for initialization
	void Start () {
        spriteRenderer = GetComponent<SpriteRenderer>();
	}

	// Update is called once per frame
	void Update () {
        // Alpha follows |sin(2t)|, giving a full blink about every 1.57 seconds.
        color = new Color(1f, 1f, 1f, Mathf.Abs(Mathf.Sin(Time.time * 2)));
        spriteRenderer.color = color;
	}
}
