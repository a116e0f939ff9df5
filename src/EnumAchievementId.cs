/// <summary>
/// Achievement counter ids (AchievementState.id) counted by the study screens.
/// </summary>
public enum EnumAchievementId
{
    /// <summary>
    /// Questions answered correctly.
    /// </summary>
    Correct = AchievementStateDao.SOLVE_QUESTION,
}
