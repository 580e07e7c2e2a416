using UnityEngine;
using UnityEngine.UIElements;

public class HideSection : MonoBehaviour
{
    [SerializeField] private GameObject hideSection;
    [SerializeField] private GameObject showSection;

    /// <summary>
    /// Disables hideSection and enables showSection; either field may be left empty.
    /// </summary>
    public void OnTriggerHide()
    {
        if (hideSection != null)
        {
            hideSection.SetActive(false);
        }
        if (showSection != null)
        {
            showSection.SetActive(true);
        }
    }
}
