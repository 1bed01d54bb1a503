/*
 * Keeps the wheel's daily usage count in PlayerPrefs, defaulting to 0.
 */
using UnityEngine;

public class FortuneWheelManager : MonoBehaviour
{
    // The wheel's spins.
    public static int DailyUsageAmount
    {
        get { return PlayerPrefs.GetInt("DailyUsageAmount", 0); }
        set { PlayerPrefs.SetInt("DailyUsageAmount", value); }
    }
}
