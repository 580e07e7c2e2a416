using UnityEngine;

public class ToggleEnabledOnKey : MonoBehaviour
{
    public GameObject go;



    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.J))
        {
            // Uses activeSelf, so the toggle still works while a parent is inactive.
            go.SetActive(!go.activeSelf);
        }
    }
}
