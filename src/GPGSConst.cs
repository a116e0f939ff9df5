/// <summary>
/// Holds the five achievement ID strings as named constants, so callers share one spelling of each.
/// </summary>
public static class GPGSConst
{
	public const string achievement_test5 = "ACHIEVEMENT_ID_TEST5";
	public const string achievement_test1 = "ACHIEVEMENT_ID_TEST1";
	public const string achievement_test2 = "ACHIEVEMENT_ID_TEST2";
	public const string achievement_test3 = "ACHIEVEMENT_ID_TEST3";
	public const string achievement_test4 = "ACHIEVEMENT_ID_TEST4";
}
