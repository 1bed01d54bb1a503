/*
 * Holds shared manager references and applies the saved mute flags and quality level, finding the
 * first active AudioManager again on each call.
 */
using UnityEngine;

public static class Scripts
{
    public static AdManager adManager;
    public static UIManager uiManager;

    public static AudioManager GetAudioManager()
    {
        return Object.FindObjectOfType<AudioManager>();
    }

    public static void DefaultSettings()
    {
        GetAudioManager().MuteMusic(!Player.Instance.MusicStatus);
        GetAudioManager().MuteSFX(!Player.Instance.SfxStatus);
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", 0));
    }
}
