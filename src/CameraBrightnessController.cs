using UnityEngine;

public class CameraBrightnessController : MonoBehaviour
{
    [SerializeField]
    Material cameraMat;

    void Start()
    {
        // When the key has never been saved, the material keeps its own _Brightness.
        cameraMat.SetFloat("_Brightness", PlayerPrefs.GetFloat("Brightness", cameraMat.GetFloat("_Brightness")));
    }

    private void Update()
    {
    }
}
