// Stand-in for the EasyTTS device text-to-speech plug-in: one engine; what it would say is logged
// ("[TTS] text") and the last lines are kept in Spoken.
using System.Collections.Generic;
using UnityEngine;

public static class EasyTTSUtil
{
    const int Kept = 100;

    // The last lines passed to SpeechAdd (oldest first, at most 100).
    public static readonly List<string> Spoken = new List<string>();

    public static void Initialize(string locale, string enginePackage)
    {
        Debug.Log("[TTS] initialize " + locale + (enginePackage != null ? " " + enginePackage : string.Empty));
    }

    public static void SpeechAdd(string text, float volume, float speed, float pitch)
    {
        Spoken.Add(text);
        if (Spoken.Count > Kept)
        {
            Spoken.RemoveAt(0);
        }
        Debug.Log("[TTS] " + text);
    }

    public static void Stop()
    {
    }

    public static void StopSpeech()
    {
    }

    public static void OpenTTSSetting()
    {
        Debug.Log("[TTS] open settings");
    }

    public static string GetDefaultEngineName()
    {
        return "Device TTS";
    }

    public static string[] GetEngineNameArray()
    {
        return new[] { "Device TTS" };
    }

    public static string[] GetEnginePkgArray()
    {
        return new[] { "local.device.tts" };
    }
}
