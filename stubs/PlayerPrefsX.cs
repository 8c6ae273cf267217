// Stand-in for the PlayerPrefsX helper the scripts call: written for this project from its callers,
// stored through PlayerPrefs. A missing array reads as empty.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string name, bool value) => PlayerPrefs.SetInt(name, value ? 1 : 0);
    public static bool GetBool(string name) => PlayerPrefs.GetInt(name) == 1;
    public static void SetIntArray(string key, int[] intArray) => PlayerPrefs.SetString(key, string.Join(",", intArray));
    public static int[] GetIntArray(string key)
    {
        var s = PlayerPrefs.GetString(key);
        return s == "" ? new int[0] : s.Split(',').Select(int.Parse).ToArray();
    }
}
