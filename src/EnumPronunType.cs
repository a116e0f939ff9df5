/// <summary>
/// Question forms of the pronunciation category (the formId of a pronunciation question), in the
/// order of the question titles in StudyPronunciationFactory.GetQuestionTitle.
/// </summary>
public class EnumPronunType
{
	public const int Picture2Naming = 1;
	public const int Naming2Picture = 2;
	public const int Word2Picture = 3;
	public const int SoundPicking = 4;
}
