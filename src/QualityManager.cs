/*
 * Applies the saved graphics quality level at startup, falls back to a fixed default of 3 when
 * none is stored, and persists every level that is set.
 */
using UnityEngine;

public static class QualityManager
{
    const string SAVE_KEY = "qualityLevel";
    const int DEFAULT_LEVEL = 3;

    public static void Init()
    {
        int level = PlayerPrefs.HasKey(SAVE_KEY) ? PlayerPrefs.GetInt(SAVE_KEY) : GetDeviceGraphicsLevel();
        SetQualityLevel(level);
    }

    public static void SetQualityLevel(int level)
    {
        PlayerPrefs.SetInt(SAVE_KEY, level);
        // Passing true also applies expensive changes such as anti-aliasing immediately.
        QualitySettings.SetQualityLevel(level, true);
    }

    public static int GetDeviceGraphicsLevel()
    {
        return DEFAULT_LEVEL;
    }
}
