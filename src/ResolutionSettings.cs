using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds a dropdown of 16:9 screen modes. Dropdown index i always maps to
/// selectedResolutionList[i], because both lists are appended together.
/// </summary>
public class ResolutionSettings : MonoBehaviour
{
    [Header("UI Elements")]
    public TMP_Dropdown resDropDown;
    public Toggle fullScreenToggle;
    public GameObject tempMenu; // Reference to the TempMenu GameObject

    [Header("Resolution Settings")]
    private Resolution[] allResolutions;
    private bool isFullScreen;
    private int SelectedResolution;
    /// <summary>
    /// Kept in the same order as the dropdown strings, with one entry per distinct width x height.
    /// </summary>
    private List<Resolution> selectedResolutionList = new List<Resolution>();

    private void Start()
    {
        // Starts as fullscreen whatever fullScreenToggle shows.
        isFullScreen = true; // Assuming initial state is full screen

        // Get all supported resolutions for the screen
        allResolutions = Screen.resolutions;

        // Initialize a list to store supported resolution strings
        List<string> resolutionStringList = new List<string>();

        // Add 360p resolution
        AddSupportedResolution(640, 360, resolutionStringList);

        // Screen.resolutions lists each size once per refresh rate, and the string check keeps
        // only the first. 1920 / 1080 matches 1.7777778, while 1366 x 768 (about 1.7786) does not.
        // 640x360 comes first. If 3840x2160 is listed, this loop adds it and the later call skips
        // it.
        foreach (Resolution res in allResolutions)
        {
            // Check if the resolution matches the desired aspect ratio (1.7777778 for 16:9)
            if (Mathf.Approximately((float)res.width / res.height, 1.7777778f))
            {
                string newRes = res.width.ToString() + " x " + res.height.ToString();

                // Avoid duplicated resolution entries in the options list
                if (!resolutionStringList.Contains(newRes))
                {
                    resolutionStringList.Add(newRes);
                    // Add to the list to track supported resolutions
                    selectedResolutionList.Add(res);
                }
            }
        }

        // Add 4K resolution
        AddSupportedResolution(3840, 2160, resolutionStringList);

        // Add resolution options to the dropdown UI
        resDropDown.AddOptions(resolutionStringList);
    }

    private void Update()
    {
        // Toggle the menu when the "M" key is pressed
        if (Input.GetKeyDown(KeyCode.M))
        {
            ToggleMenu();
        }
    }

    // Method to change the screen resolution based on the selected option in the dropdown
    public void ChangeResolution()
    {
        SelectedResolution = resDropDown.value;
        // Needs at least one entry. An empty list throws here.
        Resolution newResolution = selectedResolutionList[SelectedResolution];
        Screen.SetResolution(newResolution.width, newResolution.height, isFullScreen);
        LetterboxCamera.Instance.UpdateCameraViewport();
    }

    // Method to toggle fullscreen mode
    public void ChangeFullScreen()
    {
        isFullScreen = fullScreenToggle.isOn;

        // Set the resolution to the selected resolution with the updated fullscreen mode
        Resolution currentResolution = selectedResolutionList[SelectedResolution];
        Screen.SetResolution(currentResolution.width, currentResolution.height, isFullScreen);
        LetterboxCamera.Instance.UpdateCameraViewport();
    }

    // Method to toggle the visibility of the temp menu
    public void ToggleMenu()
    {
        // Opening pauses and frees the cursor. Closing resumes and locks it again.
        bool isActive = !tempMenu.activeSelf;
        tempMenu.SetActive(isActive);
        if (isActive)
        {
            Time.timeScale = 0;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            Time.timeScale = 1;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    // Method to add a supported resolution to the list and dropdown options
    private void AddSupportedResolution(int width, int height, List<string> resolutionStringList)
    {
        foreach (Resolution res in allResolutions)
        {
            if (res.width == width && res.height == height)
            {
                string newRes = width.ToString() + " x " + height.ToString();
                if (!resolutionStringList.Contains(newRes))
                {
                    resolutionStringList.Add(newRes);
                    selectedResolutionList.Add(res);
                }
                // Only the first refresh-rate variant of the size is kept.
                break; // Exit loop once the resolution is found and added
            }
        }
    }
}
