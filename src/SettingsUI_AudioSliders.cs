/*
 * Binds a Slider to one of the four volume settings, chosen by myType. On enable the slider shows
 * the stored value. Changes go through GameSettings, which clamps them and applies them to FMOD,
 * and an optional label shows the level as a percentage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI_AudioSliders : MonoBehaviour
{
    public TextMeshProUGUI volumeNumber;
    [SerializeField] private SliderType myType;

    public enum SliderType
    {
        Master,
        SFX,
        Ambience,
        Music
    }
    private void OnEnable()
    {
        Slider mySlider = GetComponent<Slider>();
        // The default of 1 is only used if myType matches no case.
        float volume = 1f;
        switch (myType)
        {

            case SliderType.Master:
                volume = GameSettings.GetMasterVolume();
                break;
            case SliderType.SFX:
                volume = GameSettings.GetSFXVolume();
                break;
            case SliderType.Ambience:
                volume = GameSettings.GetAmbienceVolume();
                break;
            case SliderType.Music:
                volume = GameSettings.GetMusicVolume();
                break;
        }
        // Setting Slider.value fires onValueChanged when the value changes, so a wired Set call
        // then re-applies the same stored volume.
        mySlider.value = volume;
    }
    public void Set(float volume)
    {
        switch (myType)
        {
            case SliderType.Master:
                GameSettings.SetMasterVolume(volume);
                break;
            case SliderType.SFX:
                GameSettings.SetSFXVolume(volume);
                //sfx is out of allignment with fmod so an adjustment is done
                GameSettings.SetAmbienceVolume(volume);
                break;
            case SliderType.Ambience:
                GameSettings.SetAmbienceVolume(volume);
                break;
            case SliderType.Music:
                GameSettings.SetMusicVolume(volume);
                break;
        }
        if (volumeNumber != null)
        {
            // For example, 0.456 becomes 46.
            volumeNumber.text = Mathf.RoundToInt(volume * 100).ToString();
        }
    }
}
