/*
 * Loads the saved settings into the panel's controls in Awake and attaches listeners that save
 * each change. Language goes to the localization manager. Camera, control and quality are stored
 * in PlayerPrefs, and quality is also applied. SetMusic and SetSfx mute or unmute audio and store
 * the status on Player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SettingsPanel : MonoBehaviour
{
    public Toggle toggleMusic;
    public Toggle toggleSfx;
    public Dropdown dropLanguages;
    public Dropdown dropCameras;
    public Dropdown dropControl;
    public Dropdown dropQuality;

    private void Awake()
    {
        this.toggleMusic.isOn = Player.Instance.MusicStatus;
        this.toggleSfx.isOn = Player.Instance.SfxStatus;

        List<Dropdown.OptionData> items = new List<Dropdown.OptionData>();
        this.dropLanguages.ClearOptions();
        // Languages come from the first localization source, and dropdown index i maps straight to
        // languageList[i].
        List<string> languageList = I2.Loc.LocalizationManager.Sources[0].GetLanguages();
        foreach (string language in languageList)
        {
            items.Add(new Dropdown.OptionData() { text = language });
        }
        this.dropLanguages.AddOptions(items);
        int index = languageList.IndexOf(I2.Loc.LocalizationManager.CurrentLanguage);
        // The value is set before the listener is added, so loading the current language doesn't
        // fire the change handler.
        dropLanguages.value = index;
        this.dropLanguages.onValueChanged.AddListener((i) =>
        {
            Debug.Log(languageList[i] + " selected");
            I2.Loc.LocalizationManager.CurrentLanguage = languageList[i];
        });


        // A missing key defaults to index 0 for camera, control and quality alike.
        int camera = PlayerPrefs.GetInt("Camera", 0);
        this.dropCameras.value = camera;
        this.dropCameras.onValueChanged.AddListener((i) =>
        {
            PlayerPrefs.SetInt("Camera", i);
        });


        int control = PlayerPrefs.GetInt("Control", 0);
        this.dropControl.value = control;
        this.dropControl.onValueChanged.AddListener((i) =>
        {
            PlayerPrefs.SetInt("Control", i);
        });


        // The stored quality is only shown here. QualitySettings changes only when the user picks
        // a value in this dropdown.
        int quality = PlayerPrefs.GetInt("Quality", 0);
        this.dropQuality.value = quality;
        this.dropQuality.onValueChanged.AddListener((i) =>
        {
            Debug.Log(i + " quality selected");
            PlayerPrefs.SetInt("Quality", i);
            QualitySettings.SetQualityLevel(i);
        });

    }

    public void SetMusic()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");
        // A toggle that is on means audible, so mute takes the negation.
        Scripts.GetAudioManager().MuteMusic(!toggleMusic.isOn);
        Player.SetMusicStatus(toggleMusic.isOn);
    }
    public void SetSfx()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");
        Scripts.GetAudioManager().MuteSFX(!toggleSfx.isOn);
        Player.SetSfxStatus(toggleSfx.isOn);
    }

}
