/*
 * ListenToKey puts the button into capture mode. Update then scans every KeyCode each frame, shows
 * the held key and passes its int value with buttonType to whichever menu controllers are
 * assigned. SetButton only displays a stored binding.
 */
using TMPro;
using UnityEngine;

public class KeyButton : MonoBehaviour
{
    private bool isWaitingForKey;
    [SerializeField] private string buttonType;
    [SerializeField] private MainMenuOptions mainmenu;
    [SerializeField]  private OptionsController optionsController;
    public TextMeshProUGUI keyText;

    public void ListenToKey()
    {
        isWaitingForKey = true;
        keyText.text = "Press any key.";
    }

    public void SetButton(int key)
    {
        // The stored int is cast back to KeyCode, so it shows the same name the capture wrote.
        KeyCode keyCode = (KeyCode)key;
        keyText.text = keyCode.ToString();

    }

    // Update is called once per frame
    void Update()
    {
        if (isWaitingForKey)
        {
            foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKey(key))
                {
                    isWaitingForKey = false;
                    keyText.text = key.ToString();
                    
                    mainmenu?.UpdateKeyBindings(buttonType, (int)key);
                    
                    optionsController?.UpdateKeyBindings(buttonType, (int)key);

                }
            }
        }
    }
}
