/*
 * Plays, stops, sets the volume of and mutes sounds by name, looking each one up through
 * GenericFunctionsScript.FindChild on every call with no caching.
 */
using UnityEngine;

// Sounds are AudioSources on children named after them, under the children "Music" and "SFX".
public class AudioManager : MonoBehaviour
{
    private AudioSource Sound(string group, string name)
    {
        // A missing group or sound makes FindChild return null, and the GetComponent call then
        // throws.
        return GenericFunctionsScript.FindChild(GenericFunctionsScript.FindChild(gameObject, group), name).GetComponent<AudioSource>();
    }

    private void Mute(string group, bool mute)
    {
        // Mutes every direct child of the group, so each child needs an AudioSource.
        foreach (Transform item in GenericFunctionsScript.FindChild(gameObject, group).transform)
        {
            item.GetComponent<AudioSource>().mute = mute;
        }
    }

    public void PlayMusic(string name, float volume)
    {
        // The volume is set first, so the sound starts at it.
        SetMusicVolume(name, volume);
        Sound("Music", name).Play();
    }

    public void StopMusic(string name)
    {
        Sound("Music", name).Stop();
    }

    public void SetMusicVolume(string name, float volume)
    {
        Sound("Music", name).volume = volume;
    }

    public void PlaySFX(string name)
    {
        Sound("SFX", name).Play();
    }

    public void MuteMusic(bool mute)
    {
        Mute("Music", mute);
    }

    public void MuteSFX(bool mute)
    {
        Mute("SFX", mute);
    }
}
