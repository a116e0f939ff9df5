using UnityEngine;

/// <summary>
/// <para>These are insets from the edges for the web view defined by top, left, bottom, and right.</para>
/// </summary>
[System.Serializable]
public class UniWebViewEdgeInsets
{
    /// <summary>
    /// <para>The inset distance from the top.</para>
    /// </summary>
    public int top = 0;
    /// <summary>
    /// <para>The inset distance from the left.</para>
    /// </summary>
    public int left = 0;
    /// <summary>
    /// <para>The inset distance from the bottom.</para>
    /// </summary>
    public int bottom = 0;
    /// <summary>
    /// <para>The inset distance to the right.</para>
    /// </summary>
    public int right = 0;

    /// <summary>
    /// <para>Constructs an UniWebViewEdgeInsets with customized insets values.</para>
    /// </summary>
    /// <param name="aTop">Inset from top.</param>
    /// <param name="aLeft">Inset from left.</param>
    /// <param name="aBottom">Inset from bottom.</param>
    /// <param name="aRight">Inset from right.</param>
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }

    public override int GetHashCode()
    {
        // Equal insets give equal sums, matching Equals; different insets may share one, e.g.
        // (1,0,0,0) and (0,1,0,0) both give 1.
        return (top+left+bottom+right).GetHashCode();
    }

    public override bool Equals(System.Object obj)
    {
        // Exact type match, so a subclass instance never equals a base one.
        if (obj == null || GetType() != obj.GetType()) {
            return false;
        } else {
            UniWebViewEdgeInsets other = (UniWebViewEdgeInsets)obj;
            return (top==other.top && left==other.left && bottom==other.bottom && right==other.right);
        }
    }

    public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        // ReferenceEquals avoids re-entering this operator; two nulls are equal, null against
        // non-null is not.
        if (ReferenceEquals(inset1, null)) {
            return ReferenceEquals(inset2, null);
        }
        return inset1.Equals(inset2);
    }
    
    public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return !(inset1 == inset2);
    }
}
