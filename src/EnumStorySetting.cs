/// <summary>
/// The game flag StorySetting chosen in ConfirmFirstSetting: 0 reads each story once, 2 skips all
/// stories.
/// </summary>
public enum EnumStorySetting
{
	Unskip = MyConst.STORYSETTING_ONETIME,
	Skip = MyConst.STORYSETTING_NEVER,
}
