/*
 * StringPref is a key and value pair of strings stored as a table row, with the key as its primary
 * key.
 */
using System;
using static EasySQLiteManager;
using UnityEngine;

[Serializable]
public class StringPref {
    public StringPref(string key, string value) {
        this.key = key;
        this.value = value;
    }

    public StringPref() {
    }

    [EasySQLiteManager.PrimaryKey]
    public string key { get; set; }

    public string value { get; set; }
}
