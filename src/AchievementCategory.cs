/// <summary>
/// Achievement counter ids (AchievementState.id) set once a day.
/// </summary>
public enum AchievementCategory
{
    /// <summary>
    /// Cards made in the factory today.
    /// </summary>
    Factory = AchievementStateDao.FACTORY,
}
