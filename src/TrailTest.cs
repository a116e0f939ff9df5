using UnityEngine;

[ExecuteInEditMode]
public class TrailTest : MonoBehaviour
{
    public TrailRenderer tr;
    public float time;

    /// <summary>
    /// Without a TrailRenderer, tr stays null and Update throws every frame.
    /// </summary>
    void Start()
    {
        tr = GetComponent<TrailRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs in edit mode too, so trail length follows the field live.
        tr.time = time;
    }

}
