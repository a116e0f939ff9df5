/// <summary>
/// The game flag StoryLanguageSetting; 0 shows the Japanese text, 1 the English text.
/// </summary>
public enum StoryLanguageSetting
{
	Japanese = 0,
}
