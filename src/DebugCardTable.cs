/*
 * Loads the debug card table by passing the fixed name held in FilePath to the inherited Load
 * overload that takes a string.
 */
using System.Xml.Serialization;

/// <summary>
/// デバックカードのテーブル
/// </summary>
public class DebugCardTable : MasterTableBase<DebugCard>
{

    private static readonly string FilePath = "DebugCard";
    // =====================================================
    // パブリックメソッド
    // =====================================================
    /// <summary>
    /// ロードする
    /// </summary>
    public void Load()
    {
        this.Load( FilePath );
    }
}
