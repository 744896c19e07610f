// Stand-in for PlayerPrefsX, the outside helper that keeps int arrays in PlayerPrefs.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", intArray));
    }

    public static int[] GetIntArray(string key)
    {
        string value = PlayerPrefs.GetString(key);
        return value == string.Empty ? new int[0] : value.Split(',').Select(int.Parse).ToArray();
    }
}
