/*
 * Each Log call adds a TextMeshProUGUI line under the shared ErrorLogHandler, which positions and
 * removes it. When isDisabled is true, Log does nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ErrorLog
{
    static bool isDisabled = false;
    public static float verticalOffset = -25;
    public static float duration = 10;


    public static void Log(string text, bool isDebug = false)
    {
        if (isDisabled) return;
        TextMeshProUGUI errorText = new GameObject("ErrorText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        // Reading Instance creates the handler object on first use, so the first Log call also
        // builds it.
        errorText.transform.SetParent(ErrorLogHandler.Instance.transform, false);
        errorText.text = text;
        ErrorLogHandler.Instance.AddErrorText(errorText);
    }

    public static void ClearAllErrors()
    {
        if(ErrorLogHandler.Instance != null)
        {
            ErrorLogHandler.Instance.ClearAllErrors();
        }
    }
}
