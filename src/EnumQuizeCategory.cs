/// <summary>
/// Question categories (Question.category) as the tag event battle reads them; the same numbers
/// as EnumCategory Word, ToeicWord and Pronunciation.
/// </summary>
public enum EnumQuizeCategory
{
	MULTIPLE_CHOICE = 1,
	LISTENING = 3,
	TRUE_FALSE_CHOICE = 5,
}
