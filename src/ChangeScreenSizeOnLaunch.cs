using UnityEngine;

public class ChangeScreenSizeOnLaunch : MonoBehaviour
{
    // This script makes sure the the game window opens with the right aspect ratio
    void Start()
    {
        // Windowed portrait at about 9:16. 1080 * 9 / 16 = 607.5, rounded up to 608.
        Screen.SetResolution(608, 1080, false);
    }

    void Update()
    {

    }
}
