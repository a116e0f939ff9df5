/*
 * Holds inspector settings: an engine package name, pitch from 0.5 to 2, rate from 0.01 to 1 and
 * volume from 0 to 1, plus save, auto-init and id fields.
 */
using System;
using UnityEngine;

public class TTSPro : MonoBehaviour {
    private const string TTS_PRO = "TTSPro";
    private const string ENGINE = "ENGINE";
    public string enginePkg;

    private bool isEnable;

    public bool needSave = true;
    public bool autoInit = true;
    [Range(0.5f, 2f)]
    public float pitch = 1f;

    [Range(0.01f, 1f)]
    public float rate = 0.5f;

    [Range(0f, 1f)]
    public float volume = 1f;

    public string id = "default";
}
