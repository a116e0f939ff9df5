/// <summary>
/// Game flag keys read by name (ToString()); the names match the keys in MyConst.
/// </summary>
public enum EnumFlag
{
	PRE_KEY_STORYDAY = 0,
}
