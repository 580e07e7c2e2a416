using UnityEngine;

public class CameraBrightnessController : MonoBehaviour
{
    [SerializeField]
    Material cameraMat;

    void Start()
    {
        // GetFloat returns 0 when the key has never been saved, which sets _Brightness to 0.
        cameraMat.SetFloat("_Brightness", PlayerPrefs.GetFloat("Brightness"));
    }

    private void Update()
    {
    }
}
