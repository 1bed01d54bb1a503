/*
 * Reads and writes the player's saved state straight from PlayerPrefs on every access, so the
 * single Instance caches nothing. Flags, money and owned car lists all live under fixed keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player
{
    public static readonly Player Instance = new Player();

    public int Money { get { return PlayerPrefs.GetInt("Money", 0); } }
    public int LastLevel { get { return PlayerPrefs.GetInt("LastLevel", 1); } }
    /// <summary>
    /// Flags are stored as 1 or 0, and any other stored int reads as false. Music and sound effects
    /// default to on.
    /// </summary>
    public bool AdDisabled { get { return PlayerPrefs.GetInt("AdDisabled", 0) == 1; } }
    public bool UnlockedAllCars { get { return PlayerPrefs.GetInt("UnlockedAllCars", 0) == 1; } }
    public bool MusicStatus { get { return PlayerPrefs.GetInt("MusicStatus", 1) == 1; } }
    public bool SfxStatus { get { return PlayerPrefs.GetInt("SfxStatus", 1) == 1; } }
    public List<string> Cars { get { return GetList("Cars"); } }
    public List<string> CarsHasTurbo { get { return GetList("CarsHasTurbo"); } }

    static List<string> GetList(string key)
    {
        // A missing key gives "", which splits into one empty entry; the filter removes it, so the
        // result is an empty list.
        return PlayerPrefs.GetString(key, "").Split(',').Where(s => s != "").ToList();
    }

    static void AddToList(string key, string item)
    {
        // Appends without checking for duplicates, so adding "Car1" twice stores "Car1,Car1".
        PlayerPrefs.SetString(key, string.Join(",", GetList(key).Append(item)));
    }

    public static void AddMoney(int amount)
    {
        PlayerPrefs.SetInt("Money", Instance.Money + amount);
    }

    public static void SetUnlockAllCars(bool value)
    {
        PlayerPrefs.SetInt("UnlockedAllCars", value ? 1 : 0);
    }

    public static void SetMusicStatus(bool value)
    {
        PlayerPrefs.SetInt("MusicStatus", value ? 1 : 0);
    }

    public static void SetSfxStatus(bool value)
    {
        PlayerPrefs.SetInt("SfxStatus", value ? 1 : 0);
    }

    public static void AddPlayerCar(string car)
    {
        AddToList("Cars", car);
    }

    public static void AddPlayerTurboCar(string car)
    {
        AddToList("CarsHasTurbo", car);
    }

    public static bool IsLowDevice()
    {
        // Under 2048 megabytes counts as a low device.
        return SystemInfo.systemMemorySize < 2048;
    }
}
