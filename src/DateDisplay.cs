/*
 * Shows the local clock's day of the month, without a leading zero, once at start.
 */
using TMPro;
using UnityEngine;

public class DateDisplay : MonoBehaviour
{
    public TextMeshPro dateText;

    void Start()
    {
        // Replaces any inspector assignment with this object's component.
        dateText = GetComponent<TextMeshPro>();
        SetDateText();
    }

    private void SetDateText()
    {
        if (dateText == null)
        {
            Debug.LogError("TextMeshProUGUI component not assigned.");
            return;
        }

        System.DateTime now = System.DateTime.Now;
        int day = now.Day;
        dateText.text = day.ToString();
    }
}
