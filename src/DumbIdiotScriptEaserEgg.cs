/*
 * Watches Update for the key sequence in code: each matching key advances index, any other key
 * sends it back to the start, and finishing the sequence shows funny and swaps the menu texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class DumbIdiotScriptEaserEgg : MonoBehaviour
{
    public GameObject funny;
    
    [SerializeField]
    private RawImage menu;
    [SerializeField]
    private Texture ebitchium;

    [SerializeField]
    KeyCode[] code;
    int index = 0;

    bool isActivated = false;
    private void Update()
    {
        if(!isActivated)
        {
            if (Input.GetKeyDown(code[index]))
            {
                index++;
                if (index >= code.Length)
                {
                    // This flag stops further checks, because index now equals code.Length and
                    // reading code[index] would throw.
                    isActivated = true;
                    funny.SetActive(true);
                    menu.texture = ebitchium;
                }
            }
            else if (Input.anyKeyDown)
            {
                index = 0;
            }
        }

    }
}
