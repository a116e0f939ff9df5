/// <summary>
/// Question type ids shared by the study categories; 0 stands for every type.
/// </summary>
public enum EnumExampleType
{
	All = 0,
}
