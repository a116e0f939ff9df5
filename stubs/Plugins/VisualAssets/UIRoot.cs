// Stand-in for NGUI's UIRoot: state only (scaling style and heights).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        FixedSize,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualHeight;
    public int minimumHeight;
    public int maximumHeight;
}
