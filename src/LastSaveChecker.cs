/*
 * Start records a session start time in SaveManager. Each frame, it shows either the recent-save
 * or the late-save UI object, depending on whether SaveManager reports more than five minutes.
 */
using UnityEngine;

public class LastSaveChecker : MonoBehaviour
{
    [SerializeField]
    GameObject recentSaveText;
    [SerializeField]
    GameObject lateSaveText;

    // Start is called before the first frame update
    void Start()
    {
        // Must run before the first Update check, which depends on this start time.
        SaveManager.InitializeSessionStartTime();
    }

    // Update is called once per frame
    void Update()
    {
        CheckLastSavedTime();
    }

    public void CheckLastSavedTime()
    {
        if (SaveManager.HasBeenMoreThan5Minutes())
        {
            UpdateLastSavedTextLate();
        }
        else
        {
            UpdateLastSavedTextRecent();
        }
    }
    public void UpdateLastSavedTextRecent()
    {
        recentSaveText.SetActive(true);
        lateSaveText.SetActive(false);
    }

    public void UpdateLastSavedTextLate()
    {
        recentSaveText.SetActive(false);
        lateSaveText.SetActive(true);
    }
}
