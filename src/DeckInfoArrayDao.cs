/*
 * Keeps one shared array of deck records and passes each query or update to the deck picked by
 * index. GetInst builds the array on first use and builds it again whenever the configured deck
 * count changes. On each build, every deck loads its own slots from stored preferences.
 */
using System;
using UnityEngine;

[Serializable]
public class DeckInfoArrayDao
{
    public DeckInfoDao[] deckArray;

    public static DeckInfoArrayDao inst;

    public static DeckInfoArrayDao GetInst()
    {
        // A change in MyConst.GetDefDeckAmount(), for example from 5 to 10, throws away the cached
        // array and any unsaved state in it. Each new DeckInfoDao(i) then reloads deck i from its
        // preference keys.
        if (inst == null || inst.deckArray.Length != MyConst.GetDefDeckAmount())
        {
            inst = new DeckInfoArrayDao();
            inst.deckArray = new DeckInfoDao[MyConst.GetDefDeckAmount()];

            for (int i = 0; i < inst.deckArray.Length; i++)
            {
                inst.deckArray[i] = new DeckInfoDao(i);
            }
        }

        return inst;
    }

    public bool IsRedundancy(int deckId)
    {
        // deckId indexes the array directly, so it must be from 0 to the deck count minus 1. Any
        // other value throws IndexOutOfRangeException here and in the methods below.
        return deckArray[deckId].IsRedundancy();
    }

    public bool IsOnlyRare(int deckId, int rare)
    {
        return deckArray[deckId].IsOnlyRare(rare);
    }

    public bool IsOnlyArea(int deckId, int area)
    {
        return deckArray[deckId].IsOnlyArea(area);
    }

    public bool IsNeedOnly(int needId, int deckId)
    {
        // The argument order is needId first, then deckId, which is the reverse of the other
        // forwarding methods.
        return deckArray[deckId].IsNeedOnly(needId);
    }

    public int GetCost(int deckId)
    {
        return deckArray[deckId].GetCost();
    }

    public int Get(int deckId, int index)
    {
        return deckArray[deckId].Get(index);
    }

    public void Set(int deckId, int index, int value)
    {
        deckArray[deckId].Set(index, value);
    }

}
