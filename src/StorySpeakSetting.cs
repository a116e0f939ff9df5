/// <summary>
/// The game flag StorySpeakSetting; 0 is the default, 2 turns automatic reading aloud off.
/// </summary>
public enum StorySpeakSetting
{
	normal = 0,
}
