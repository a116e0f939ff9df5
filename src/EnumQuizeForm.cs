/// <summary>
/// Question forms (Question.formId) as the tag event battle reads them.
/// </summary>
public enum EnumQuizeForm
{
	FORM_1 = 1,
	FORM_2 = 2,
	FORM_3 = 3,
}
