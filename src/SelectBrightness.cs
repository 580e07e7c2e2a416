/*
 * Maps a slider to the camera material's brightness on a cubic curve and saves each applied value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectBrightness : MonoBehaviour
{
    [SerializeField]
    Slider slider;
    [SerializeField]
    Material cameraMat;

    [SerializeField]
    float lowValue;
    [SerializeField]
    float highValue;

    private void Start()
    {
        slider.onValueChanged.AddListener(v =>
        {
            // Cubing slows changes at low positions: v = 0.5 gives 0.125 of the way from lowValue
            // to highValue.
            SliderChange(Mathf.Lerp(lowValue, highValue, Mathf.Pow(v, 3)));
        }
        );

        // The listener reads these fields when it runs, so slider moves use this random range,
        // with highValue between about 2.83 and 4.
        lowValue = Random.Range(0.01f, 0.1f);
        highValue = Mathf.Pow(2, Random.Range(1.5f, 2));
    }

    private void Update()
    {
    }

    private void SliderChange(float value)
    {
        // The applied value is stored, so CameraBrightnessController restores it on the next start.
        PlayerPrefs.SetFloat("Brightness", value);
        cameraMat.SetFloat("_Brightness", value);
    }
}
