/// <summary>
/// デバックカード
/// </summary>
public class DebugCard : MasterBase {
    // =====================================================
    // パブリックスロット
    // =====================================================
        // ID
    public string Id { get; set; }
        // 枚数
    public string Amount { get; set; }
        // 名前
    public string Name { get; set; }
        // レベル
    public string Level { get; set; }
        // 上限
    public string Limit { get; set; }
        // 受取
    public string get { get; set; }
}
