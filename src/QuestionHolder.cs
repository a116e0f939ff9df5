/*
 * Keeps a static queue of question indices for the current stage and serves questions from it.
 * PrepareQuestion picks categories from the event and the player's category flags, asks one
 * factory per category for indices, shuffles them and enqueues them. It remembers the event, so
 * when the queue runs dry, both getters refill it with the same mix. A review request queues
 * stored review questions instead, and later refills use the All mix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class QuestionHolder {
	/// <summary>
	/// Set to true by a REVIEW request; it stays true even when no review questions exist and the
	/// normal mix is queued instead.
	/// </summary>
	static bool isReview;
	static Queue<QuestionIndex> questionList = new Queue<QuestionIndex>();
	static HashSet<int> wordSegmentIdSet = new HashSet<int>();
	static HashSet<int> grammerSegmentIdSet = new HashSet<int>();
	static HashSet<int> pronunciationSegmentIdSet = new HashSet<int>();
	/// <summary>
	/// Event replayed by PrepareQuestionByCache when the queue empties; it starts as All.
	/// </summary>
	static EnumEvent eventStageBefore=EnumEvent.All;
	public static void PrepareQuestionByCache(){
		PrepareQuestion (eventStageBefore);
	}

	public static bool IsReview(){
		return isReview;
	}
	public static void PrepareQuestion(EnumEvent eventStage = EnumEvent.All){
		isReview = false;
		eventStageBefore = eventStage;
		questionList.Clear(); 
		wordSegmentIdSet.Clear ();
		if(eventStage == EnumEvent.REVIEW){
				
			isReview = true;
			// Resetting to All makes later refills draw normal questions instead of repeating the
			// review.
			eventStageBefore = EnumEvent.All;
			List<QuestionIndex> reviewIndexList = QuestionStateDao.GetInst ().GetReviewQuestionIndexList (50);
			foreach (QuestionIndex index in reviewIndexList) {
				questionList.Enqueue(index);
			}
			
			// The method returns early only when at least one review index was queued. Otherwise
			// eventStage is still REVIEW, which matches none of the event branches below, so the
			// player's flags decide.
			if(0 < questionList.Count)
				return;
		}

		bool isEasy = false;
		// Each flag reads "CategoryEnable" plus the category number and defaults to off.
		bool wordCategory = GameFlagDao.GetInst().GetFlag("CategoryEnable" + (int)EnumCategory.Word,false);
		bool grammerCategory = GameFlagDao.GetInst().GetFlag("CategoryEnable" + (int)EnumCategory.Grammer,false);
		bool pronunciationCategory = GameFlagDao.GetInst().GetFlag("CategoryEnable" + (int)EnumCategory.Pronunciation,false);
		bool centerCategory = GameFlagDao.GetInst().GetFlag("CategoryEnable" + (int)EnumCategory.Center,false);
		bool toeicminus800Category = GameFlagDao.GetInst().GetFlag("CategoryEnable" + (int)EnumCategory.ToeicWord,false);
		//特別問題はRKのみ
		if(eventStage == EnumEvent.RK){
			// RK adds pronunciation on top of the player's flags instead of replacing them.
			pronunciationCategory = true;
		}else if(eventStage == EnumEvent.TOEICWORD){
			
			toeicminus800Category = true;
			wordCategory = false;
			grammerCategory = false;
			pronunciationCategory = false;
			centerCategory = false;
			isEasy = false;
		}else if(eventStage == EnumEvent.EnglishOnly){
			wordCategory = true;
			grammerCategory = false;
			pronunciationCategory = false;
			centerCategory = false;
			// Only EnglishOnly sets isEasy, and only the word factory receives it.
			isEasy = true;
			toeicminus800Category = false;
		}else if(eventStage == EnumEvent.CenterOnly){
			wordCategory = false;
			grammerCategory = false;
			pronunciationCategory = false;
			centerCategory = true;
			toeicminus800Category = false;
		}
		int count = 0;
		if(wordCategory) count++;
		if(grammerCategory) count++;
		if(pronunciationCategory) count++;
		if(centerCategory) count++;
		if(toeicminus800Category) count++;
		// With no category enabled, word, grammar and center are used.
		if(count == 0){
			wordCategory = true;
			grammerCategory = true;
			centerCategory = true;
			count =3;
		}
		// Integer division: 3 categories give 48 each, so word gets 48 while grammar and center
		// get 48 / 3 = 16, 80 in all. Five categories give 28, and the one-third lists get 9.
		int questionNum = 144 / count;

		List<QuestionIndex> indexList = new List<QuestionIndex>();

		//問題の問題取得状態初期化
		QuestionStateDao.InitState (wordCategory, grammerCategory, pronunciationCategory,centerCategory,toeicminus800Category);

		//英単語
		if (wordCategory) {
			StudyWordFactory wordFactory = (StudyWordFactory)StudyFactory.CreateFactory (EnumCategory.Word);
			// Outside RK, word is the only category that receives the full questionNum; the others
			// get a third.
			List<QuestionIndex> wordList = wordFactory.CreateQuestionIndexList (questionNum,isEasy);
			foreach (QuestionIndex index in wordList) {
				indexList.Add (index);
			}
		}
		//文法
		if (grammerCategory) {
			StudyGrammerFactory grammerFactory = (StudyGrammerFactory)StudyFactory.CreateFactory (EnumCategory.Grammer);
			List<QuestionIndex> grammerList = grammerFactory.CreateQuestionIndexList (questionNum / 3);
			foreach (QuestionIndex index in grammerList) {
				indexList.Add (index);
			}
		}
		//発音
		if (pronunciationCategory) {
			StudyPronunciationFactory pronunciationFactory = (StudyPronunciationFactory)StudyFactory.CreateFactory (EnumCategory.Pronunciation);
			//特別問題問題だけ
			List<QuestionIndex> pronunciationList;
			if(eventStage == EnumEvent.RK){
				// Under RK, pronunciation gets the full questionNum, restricted to type 1.
				pronunciationList = pronunciationFactory.CreateQuestionIndexListAndType (questionNum,1);
			}else{
				pronunciationList = pronunciationFactory.CreateQuestionIndexList (questionNum / 3);
			}
			foreach (QuestionIndex index in pronunciationList) {
				indexList.Add (index);
			}
		}

		//センター
		if (centerCategory) {
			StudyCenterFactory centerFactory = (StudyCenterFactory)StudyFactory.CreateFactory (EnumCategory.Center);
			List<QuestionIndex> centerList = centerFactory.CreateQuestionIndexList (questionNum / 3);
			foreach (QuestionIndex index in centerList) {
				indexList.Add (index);
			}
		}
		//toeic800未満
		if (toeicminus800Category) {
			StudyToeicWordFactory toeicWordFactory = (StudyToeicWordFactory)StudyFactory.CreateFactory (EnumCategory.ToeicWord);
			//toeic単語
			List<QuestionIndex> toeicWordList;
			if(eventStage == EnumEvent.RK){
				toeicWordList = toeicWordFactory.CreateQuestionIndexListAndLevel (questionNum,1);
			}else{
				toeicWordList = toeicWordFactory.CreateQuestionIndexList (questionNum / 3);
			}
			Debug.Log ("toeicWordList"+toeicWordList.Count);
			foreach (QuestionIndex index in toeicWordList) {
				indexList.Add (index);
			}
		}


		//リストをシャッフル
		for(int i=0;i<indexList.Count;i++){
			// Every pass swaps slot i with a random element from i onward, which keeps the whole
			// list in the mix.
			int j= UnityEngine.Random.Range(i,indexList.Count);
			// The int overload of Random.Range excludes its upper bound, so j always stays inside
			// the list; when j equals i, the swap leaves the item in place.
			QuestionIndex tmp=indexList[j];
			indexList[j]=indexList[i];
			indexList[i]=tmp;
		}
		//問題キューにセットする
		for(int i=0;i<indexList.Count;i++){
			questionList.Enqueue(indexList[i]);
		}
	}

	public static HashSet<int> GetWordSegmentIdList() {
		// Returns the stored set itself, so changes by the caller affect the holder.
		return wordSegmentIdSet;
	}
	public static HashSet<int> GetGrammerSengmentIdList() {
		return grammerSegmentIdSet;
	}
	public static HashSet<int> GetPronunciationSengmentIdList() {
		return pronunciationSegmentIdSet;
	}
	public static Question GetNextQuestion() {
		// Refills with the last remembered event. Queue.Dequeue throws InvalidOperationException
		// on an empty queue, so this relies on the refill producing at least one index.
		if (questionList.Count == 0) {
			PrepareQuestionByCache();
		}
		QuestionIndex index=questionList.Dequeue();
		return StudyFactory.GetQuestion(index);
	}
	/// <summary>
	/// 指定したシンタックスタイプの問題のみを返す
	/// </summary>
	/// <returns>The next question by type.</returns>
	/// <param name="type">Type.</param>
	public static Question GetNextQuestionByType(EnumQuestionType type){
		int i = 0;
		// Each non-matching question is dequeued and discarded. After 100 misses, the next
		// question of any type is returned.
		while(i < 100){
			i++;
			if (questionList.Count == 0) {
				PrepareQuestionByCache();
			}
			QuestionIndex index=questionList.Dequeue();
			Question q = StudyFactory.GetQuestion(index);
			// The type is taken from the factory of the question's own category, so the comparison
			// uses that category's genre ids.
			if(type == StudyFactory.CreateFactory((EnumCategory)q.category).GetGenreTypeId(q)){
				return q;
			}
		}
		return GetNextQuestion();
	}
}
