/*
 * Holds a shared, serialized set of one-time progress and purchase flags, plus typed lookups by
 * key. GetInst loads the model from preferences once and caches it. Clear resets the named flags,
 * and Commit saves the whole model, or one field, back. GetInt, GetFlag and GetFloat read through
 * per-type dictionaries: the first read of a stored key caches its value. The matching setters
 * update the cache and write the preference at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GameFlagDao
{
    /// <summary>
    /// These public fields form the saved model, and Clear resets each one of them. A new field
    /// must be added to Clear as well, or a reset will skip it.
    /// </summary>
    public bool doneInit;
    public bool doneDeleteAssetBundleFor5_1;
    public bool doneExBatch;
    public bool doneExBatch2;
    public bool doneCardGedRecordTable;
    public bool doneOpening;
    public bool shouldShowTutorial;
    public bool needTutorial;
    public bool doneForthTutorial;
    public bool doneFifthTutorial;
    public bool doneSixTutorial;
    public bool doneluckGacha;

    public static GameFlagDao inst;

    public bool boughtShrineApTwice;
    public bool boughtShrineProgressHalf;
    public bool boughtShrineDeckCostAdd25;
    public bool boughtShrineDropRateAdd50;
    public bool boughtShrineDeleteAd;
    public bool boughtShrineMaxCardAdd50;
    public bool boughtShrineMaxFriendAdd10;
    public bool boughtShrineDeckAdd5;
    public bool boughtShrineMoreEx50;
    public bool boughtShrineMoreGold50;
    public bool boughtShrineDeckAdd10;
    public bool boughtShrineApUnlimited;
    public bool boughtShrineLetteryLucky;

    public bool onStudyplus;

    /// <summary>
    /// These caches live only on this instance and are not touched by Clear. After ClearInst, the
    /// next GetInst loads a new instance whose caches start empty.
    /// </summary>
    Dictionary<string,bool> flagMap = new Dictionary<string, bool>();
    Dictionary<string,int> intMap = new Dictionary<string, int>();
    Dictionary<string, float> floatMap = new Dictionary<string, float>();

    /// <summary>
    /// Commit saves the instance cached by GetInst, which is not necessarily the instance Clear was
    /// called on.
    /// </summary>
    public void Clear()
    {
        onStudyplus = false;
        doneDeleteAssetBundleFor5_1 = false;
        doneInit = false;
        doneluckGacha = false;
        doneOpening = false;
        doneExBatch = false;
        doneExBatch2 = false;
        needTutorial = false;
        doneCardGedRecordTable = false;
        shouldShowTutorial = false;
        doneForthTutorial = false;
        doneFifthTutorial = false;
        doneSixTutorial = false;
        boughtShrineApTwice = false;
        boughtShrineProgressHalf = false;
        boughtShrineDeckCostAdd25 = false;
        boughtShrineDropRateAdd50 = false;
        boughtShrineDeleteAd = false;
        boughtShrineMaxCardAdd50 = false;
        boughtShrineMaxFriendAdd10 = false;
        boughtShrineDeckAdd5 = false;
        boughtShrineMoreEx50 = false;
        boughtShrineMoreGold50 = false;
        boughtShrineDeckAdd10 = false;
        boughtShrineApUnlimited = false;
        boughtShrineLetteryLucky = false;
        Commit();
    }

    public int GetInt(string keyString, int defValue = 0)
    {

        if (intMap.ContainsKey(keyString))
        {
            return intMap[keyString];
        }
        if (IxdaLixPlayerPrefs.HasKey(keyString))
        {
            int retValue = IxdaLixPlayerPrefs.GetInt(keyString);

            intMap.Add(keyString, retValue);
            return retValue;
        }
        // The default value is returned but not cached. A later call with a different default
        // therefore returns that other default.
        return defValue;
    }

    public void SetInt(string keyString, int value)
    {

        if (intMap.ContainsKey(keyString))
        {
            intMap[keyString] = value;
        }
        else
        {
            intMap.Add(keyString, value);
        }
        IxdaLixPlayerPrefs.SetInt(keyString, value);
    }

    public bool GetFlag(string keyString, bool defValue = false)
    {

        if (flagMap.ContainsKey(keyString))
        {
            return flagMap[keyString];
        }
        if (IxdaLixPlayerPrefs.HasKey(keyString))
        {
            // The stored value is read with IxdaLixUtil.GetBool, to match the IxdaLixUtil.SetBool
            // used in SetFlag.
            bool retValue = IxdaLixUtil.GetBool(keyString);

            flagMap.Add(keyString, retValue);
            return retValue;
        }
        return defValue;

    }

	public void SetFlag(string keyString,bool isOn){

        if (flagMap.ContainsKey(keyString))
        {
            flagMap[keyString] = isOn;
        }
        else{
            flagMap.Add(keyString, isOn);
        }

        IxdaLixUtil.SetBool(keyString, isOn);

	}

    /// <summary>
    /// The first call loads the saved model into a new GameFlagDao; later calls return the same
    /// object.
    /// </summary>
    public static GameFlagDao GetInst()
    {
        if (inst == null)
        {
            inst = IxdaLixUtil.LoadModelFromPlayerPrefs<GameFlagDao>(new GameFlagDao());
        }
        return inst;
    }
    public void ClearInst()
    {
        // Drops the static instance even though this is an instance method. The next GetInst
        // reloads from preferences.
        inst = null;
    }

    public void SaveModel<T>(T model)
    {
        // Saves any model type given to it, unrelated to this object's own fields.
        IxdaLixUtil.SaveModelToPlayerPrefs<T>(model);
    }
    public void SetFloat(string keyString, float value)
    {

        if (floatMap.ContainsKey(keyString))
        {
            floatMap[keyString] = value;
        }
        else
        {
            floatMap.Add(keyString, value);
        }
        IxdaLixPlayerPrefs.SetFloat(keyString, value);

    }

    /// <summary>
    /// Unlike GetInt and GetFlag, the default value here has to be passed in.
    /// </summary>
    public float GetFloat(string keyString, float defValue)
    {

        if (floatMap.ContainsKey(keyString))
        {
            return floatMap[keyString];
        }
        if (IxdaLixPlayerPrefs.HasKey(keyString))
        {
            float retValue = IxdaLixPlayerPrefs.GetFloat(keyString);

            floatMap.Add(keyString, retValue);
            return retValue;
        }
        return defValue;
    }

    public void Commit()
    {
        IxdaLixUtil.SaveModelToPlayerPrefs<GameFlagDao>(GameFlagDao.GetInst());
    }

    public void Commit(string fieldName)
    {
        // Saves only the named field of the cached instance.
        IxdaLixUtil.SaveModelToPlayerPrefs<GameFlagDao>(GameFlagDao.GetInst(), fieldName);
    }
}
