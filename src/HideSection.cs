using UnityEngine;
using UnityEngine.UIElements;

public class HideSection : MonoBehaviour
{
    [SerializeField] private GameObject hideSection;
    [SerializeField] private GameObject showSection;

    /// <summary>
    /// Enables hideSection and disables showSection; either field may be left empty.
    /// </summary>
    public void OnTriggerHide()
    {
        if (hideSection != null)
        {
            hideSection.SetActive(true);
        }
        if (showSection != null)
        {
            showSection.SetActive(false);
        }
    }
}
