/*
 * Drives the pause options menu: opening it freezes time, frees the cursor and hides the view
 * model, and closing it reverses that. Brightness, volume and mouse speed each pair a slider with
 * a text field. Their listeners, wired in Start, mirror one another's value and pass it to a
 * Change method, which truncates it to an integer, clamps it to 0–100 and scales it for the camera
 * material or GameSettings. Start also finds the scene object named "Global Volume" and keeps its
 * ColorAdjustments override when the profile has one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class OptionsMenuManager : MonoBehaviour
{
    [SerializeField]
    private InGameMenuManager ingameMenuManager;

    [SerializeField]
    private GameObject optionMenuGameobject;
    [SerializeField]
    private GameObject controlsSwapGameobject;
    [SerializeField]
    private Material cameraMat;
    private bool optionMenuActive;
    [SerializeField]
    private GameObject viewModel;

    [SerializeField]
    private Slider brightnessSlider;
    [SerializeField]
    private TMP_InputField brightnessInput;

    [SerializeField]
    private Slider volumeSlider;
    [SerializeField]
    private TMP_InputField volumeInput;

    [SerializeField]
    private Slider mouseSpeedSlider;
    [SerializeField]
    private TMP_InputField mouseSpeedInput;

    private Volume volume;
    ColorAdjustments colorAdjustments;

    private bool isFullscreen = true;

    private void Start()
    {
        // GameObject.Find returns null when no object has exactly this name, so the scene must
        // contain it before Start runs.
        volume = GameObject.Find("Global Volume").GetComponent<Volume>();
        if (volume.profile.TryGet(out ColorAdjustments ca))
        {
            colorAdjustments = ca;
        }

        volumeSlider.onValueChanged.AddListener(OnVolumeSliderChanged);
        volumeInput.onValueChanged.AddListener(OnVolumeInputChanged);

        mouseSpeedSlider.onValueChanged.AddListener(OnMouseSpeedSliderChanged);
        mouseSpeedInput.onValueChanged.AddListener(OnMouseSpeedInputChanged);

        brightnessSlider.onValueChanged.AddListener(OnBrightnessSliderChanged);
        brightnessInput.onValueChanged.AddListener(OnBrightnessInputChanged);
    }

    private void OnBrightnessSliderChanged(float number)
    {
        if(brightnessInput.text != brightnessInput.ToString())
        {
            brightnessInput.text = number.ToString("F0");
            ChangeBrightness(number);
        }
    }
    private void OnBrightnessInputChanged(string text)
    {
        float number = brightnessSlider.value;
        float floatToCheck;
        // This guard stops the slider and field from re-triggering each other. Typing "42" while
        // the slider is at 30 sets the slider to 42; if the slider's listener then rewrites the
        // text as "42", this handler sees a match and stops. Text that fails to parse is ignored,
        // and the slider keeps its value.
        if (number.ToString() != text)
        {
            if (float.TryParse(text, out floatToCheck))
            {
                brightnessSlider.value = floatToCheck;
                ChangeBrightness(floatToCheck);
            }
        }
    }
    private void OnVolumeSliderChanged(float number)
    {
        if (volumeInput.text != volumeInput.ToString())
        {
            volumeInput.text = number.ToString("F0");
            ChangeSoundVolume(number);
        }
    }
    private void OnVolumeInputChanged(string text)
    {
        float number = volumeSlider.value;
        float floatToCheck;
        if (number.ToString() != text)
        {
            if (float.TryParse(text, out floatToCheck))
            {
                volumeSlider.value = floatToCheck;
                ChangeSoundVolume(floatToCheck);
            }
        }
    }

    private void OnMouseSpeedSliderChanged(float number)
    {
        if (mouseSpeedInput.text != volumeInput.ToString())
        {
            mouseSpeedInput.text = number.ToString("F0");
            ChangeMouseSpeed(number);
        }
    }
    private void OnMouseSpeedInputChanged(string text)
    {
        float number = mouseSpeedSlider.value;
        float floatToCheck;
        if (number.ToString() != text)
        {
            if (float.TryParse(text, out floatToCheck))
            {
                mouseSpeedSlider.value = floatToCheck;
                ChangeMouseSpeed(floatToCheck);
            }
        }
    }

    private void ToggleFullscreen()
    {
        isFullscreen = !isFullscreen;
    }

    public void ChangeBrightness(float brightnessToChangeTo)
    {
        // The cast truncates toward zero before clamping, so 62.7 becomes 62 and maps to 62 / 25 =
        // 2.48; the full range is 0 to 4.
        int newBrightness = (int)brightnessToChangeTo;
        if (newBrightness > 100)
        {
            newBrightness = 100;
        }
        if (newBrightness < 0)
        {
            newBrightness = 0;
        }
        SetBrightness(newBrightness / 25f);
    }
    public void SetBrightness(float brightness)
    {
        Debug.Log("value that is fed into SetBrightness = " + brightness.ToString());
        // Writes the material directly; nothing here saves the value to PlayerPrefs.
        cameraMat.SetFloat("_Brightness", brightness);
    }

    public void ShowControlsSwapMenu()
    {
        optionMenuGameobject.SetActive(false);
        controlsSwapGameobject.SetActive(true);
    }

    public void HideControlsSwapMenu()
    {
        optionMenuGameobject.SetActive(true);
        controlsSwapGameobject.SetActive(false);
    }

    public void ShowOptionMenu()
    {
        optionMenuActive = true;
        optionMenuGameobject.SetActive(true);
        // A timeScale of 0 pauses time-scaled updates and physics while the menu is open.
        Time.timeScale = 0;
        viewModel.SetActive(false);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        PlayerData.instace.playerController.DisableCameraMovement();
    }
    public void HideOptionMenu()
    {
        // This runs first so that closing from the controls page also hides that page and leaves
        // both panels off.
        HideControlsSwapMenu();
        optionMenuActive = false;
        optionMenuGameobject.SetActive(false);
        Time.timeScale = 1;
        viewModel.SetActive(true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        PlayerData.instace.playerController.EnableCameraMovement();
    }

    public void ChangeSoundVolume(float volumeToChangeTo)
    {
        int newVolume = (int)volumeToChangeTo;
        if (newVolume > 100)
        { 
            newVolume = 100; 
        }
        if (newVolume < 0)
        {
            newVolume = 0;
        }
        Debug.Log("Volume is now " + newVolume.ToString());
        // The 0–100 setting becomes a 0–1 fraction; 75 gives 0.75.
        GameSettings.SetMasterVolume(newVolume / 100f);
    }

    public void ChangeMouseSpeed(float mouseSpeedToChangeTo)
    {
        int newSpeed = (int)mouseSpeedToChangeTo;
        if (newSpeed > 100)
        {
            newSpeed = 100;
        }
        if (newSpeed < 0)
        {
            newSpeed = 0;
        }
        Debug.Log("Mouse Speed is now " + newSpeed.ToString());
        // Same scaling as volume: 40 passes 0.4.
        GameSettings.SetMouseSensitivity(newSpeed / 100f);
    }
}
