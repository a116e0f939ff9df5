/// <summary>
/// Study levels as MyConst.GetTypeLongName labels them; 0 stands for all levels. The numbers are
/// the level ids of StudyWordFactory.GetLevelName.
/// </summary>
public enum EnumMyTypeLong
{
	All = 0,
	Elementary = 1,
	Junior = 2,
	Second = 3,
	Third = 4,
	High = 5,
	High2 = 6,
	High3 = 7,
	Hard = 8,
}
