/// <summary>
/// Names of sounds played through SoundManagerFacede.PlayEffect (the names are the clip names).
/// </summary>
public class Param
{
	public enum EffectSfx
	{
		SfxOkomove,
	}
}
