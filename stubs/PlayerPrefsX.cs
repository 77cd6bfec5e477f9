// Stand-in for the PlayerPrefsX helper script: its GetInt over PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }
}
