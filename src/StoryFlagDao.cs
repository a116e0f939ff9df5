/*
 * Keeps an in-memory map from story id to a done flag, loaded once on the first GetInst call
 * through IxdaLixUtil for every distinct storyId in the static Story table. Done saves its single
 * flag at once, while Clear resets every flag and saves the whole map through Commit.
 * ChangeAllTrue makes isDone report every story as done without changing any stored flag.
 */
using System;
using System.Collections.Generic;
using static EasySQLiteManager;
using UnityEngine;

[Serializable]
public class StoryFlagDao {


    private Dictionary<int, bool> storyFlags;
    public Dictionary<int, bool> StoryFlags {
        get {
            return this.storyFlags;
        }
        set {
            this.storyFlags = value;
        }
    }
    /// <summary>
    /// Ids missing from the map count as not done.
    /// </summary>
    public bool isDone(int storyId) {
		if (this._isDeleted) {
			return true;
		}

        bool value = false;
        if (storyFlags.TryGetValue(storyId, out value) && value) {
            return true;
        }
        return false;
    }

    public void Done(int storyId) {
        storyFlags[storyId] = true;
        // The key is the tag name plus the id, so storyId 7 is saved under "Story7"; an id absent
        // from the map is added.
        IxdaLixUtil.SetBool(EnumTag.Story.ToString() + storyId, storyFlags[storyId]);
    }

    public void Clear() {
        // Keys are copied first so the map is not changed while its Keys are being enumerated.
        List<int> ListForEditing = new List<int>();

        foreach (int number in storyFlags.Keys) {
            ListForEditing.Add(number);
        }

        foreach (int storyId in ListForEditing ) {
            storyFlags[storyId] = false;
        }
	    this.Commit();
    }

	/// <summary>
	/// Set only by ChangeAllTrue; nothing in this class sets it back to false.
	/// </summary>
	private bool _isDeleted = false;
	public void ChangeAllTrue() {
		_isDeleted = true;
	}

    private static StoryFlagDao inst;
    public static StoryFlagDao GetInst() {
        if (inst == null) {
            inst = new StoryFlagDao ();

			// The list of story ids is read from the static database and fixes which keys the
			// loaded map starts with.
			List<int> storyList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectInt("Select DISTINCT storyId From Story");
            inst.StoryFlags = IxdaLixUtil.LoadIntBoolDictionaryToPlayerPrefs (EnumTag.Story.ToString (), storyList);
        }
        return inst;
    }

    public void Commit() {
	    IxdaLixUtil.SaveIntBoolDictionaryToPlayerPrefs (EnumTag.Story.ToString (), StoryFlags);
    }
}
