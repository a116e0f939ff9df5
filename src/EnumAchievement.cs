/// <summary>
/// Achievement counter ids (AchievementState.id) counted when a stage result is shown.
/// </summary>
public class EnumAchievement
{
    /// <summary>
    /// A challenge (ura) stage was cleared: ids 30000 and up, and the weekly ura stage 149.
    /// </summary>
    public const int Achievement_ch1clear = AchievementStateDao.URA_CLEAR;
    /// <summary>
    /// The last stage of Tokyo was cleared.
    /// </summary>
    public const int Achievement_npn = 27;
    /// <summary>
    /// The last stage of Kanagawa was cleared.
    /// </summary>
    public const int Achievement_ysl = 28;
}
