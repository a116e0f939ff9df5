/*
 * Genre pairs an attribute, a question type and a question for one of four selectable slots,
 * cached by slot index in the static cash array. PartGenreController shows one slot, reports a
 * pick to its owner, and can re-roll the slot after a delay.
 */
using UnityEngine;
using System;

public class Genre {
	public EnumAttribute attribute;
	public EnumQuestionType type;
	public Question question;

	public static Genre[] cash = new Genre[4];

	public static bool isTutorial = false;

	public Genre(EnumAttribute attribute, EnumQuestionType type) {
		this.attribute = attribute;
		this.type = type;
	}

	/// <summary>
	/// Rolls a new attribute and question when asked to refresh or when the slot is empty, except
	/// in tutorial mode. Otherwise, including refreshes in tutorial mode, it copies the cached
	/// values. Either way this instance becomes the slot's cache entry. Index must be 0 to 3.
	/// </summary>
	public Genre(int index, bool reflesh = false) {
		if(reflesh || cash[index] == null) {
			if(!isTutorial) {
				attribute = QuizeLogic.SelectAttribute();
				question = QuestionHolder.GetNextQuestion();
				type = StudyFactory.CreateFactory((EnumCategory)question.category).GetGenreTypeId(question);
				cash[index] = this;
				return;
			}
		}

		attribute = cash[index].attribute;
		type = cash[index].type;
		question = cash[index].question;
		cash[index] = this;
	}

	/// <summary>
	/// Draws a new question of the same type and keeps the attribute.
	/// </summary>
	public void ReCreateQuestion() {
		question = QuestionHolder.GetNextQuestionByType(type);
	}
}

public class PartGenreController : IxdaLixPartableBehaviour<IGenreSelectable> {
	public SpriteRenderer back;
	public SpriteRenderer attribute;
	public TextMesh type;
	public Genre genre;
	private int index;

	public Material shineMat;
	public GameObject shineBg;

	public float timeForReflesh = 1f;

	public void Show(int index, bool reflesh) {
		this.index = index;
		this.genre = new Genre(index, reflesh);

		attribute.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(
			EnumSpriteType.Attribute,
			(int)(genre.attribute)+string.Empty);
		back.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(
			EnumSpriteType.GenreBack,
			(int)(genre.attribute)+string.Empty);
		type.text = genre.question.GetGenreTytle();
	}

	public void PartGenruBack() {
		owner.GenreSelect(genre, gameObject);
	}

	public void Reflesh() {
		// The coroutine runs on the storage manager singleton rather than on this object, so it is
		// not tied to this object staying active.
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(
			RefleshCoroutine());
	}

	public System.Collections.IEnumerator RefleshCoroutine() {
		// After 2 seconds the same slot is shown again with refresh, which rolls a new genre.
		yield return new WaitForSeconds(2f);
		Show(this.index, true);
	}

	public void Shine() {
		shineBg.GetComponent<Renderer>().material = shineMat;
		shineBg.GetComponent<IconShine>().Flush(0f);
		shineBg.GetComponent<IconShine>().FlashSprite(true);
	}
}
