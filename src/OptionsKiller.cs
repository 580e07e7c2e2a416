/*
 * Closes the options screen: saves through OptionsController, hides this object and the black
 * screen, and shows the previous menu.
 */
using UnityEngine;

public class OptionsKiller : MonoBehaviour
{
    [SerializeField]
    private GameObject prevmenu;
    [SerializeField]
    private GameObject blacScreen;
    [SerializeField]
    private OptionsController optionsController;


    public void DisableMenu()
    {
        optionsController.CloseOptions();

        gameObject.SetActive(false);
        prevmenu.SetActive(true);
        blacScreen.SetActive(false);

    }
}
