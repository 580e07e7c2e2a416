using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using NaughtyAttributes;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;


#if ENABLE_INPUT_SYSTEM
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
#endif

/// <summary>
/// Manages the game's UI and navigation
/// </summary>
public class InGameMenuManager : MonoBehaviour
{
    private static InGameMenuManager _instance;


    [SerializeField]
    OptionsMenuManager optionMenuManager;

    [SerializeField]
    private GameObject menuPanel;

    [SerializeField]
    private GameObject confirmationPanel;

    [SerializeField]
    private MenuButton[] buttons;

    [ShowNonSerializedField]
    private bool menuActive;

    [ShowNonSerializedField]
    private bool inOptions;

    private bool canPauseGame = true;

    [SerializeField]
    private UnityEvent onExitToMainMenu;

    public static InGameMenuManager Instance
    {
        get { return _instance; }
    }

    private OptionsData data;
    private int selectedOption = -1;

    private float lastNavigationTime;
    private float navigationCooldown = 0.2f;

    #region  NavButtons

    private List<AudioSource> pausedSources;
    private List<VideoPlayer> pausedVideos;
    #endregion

    private float altTabEnableTimer;
    private bool altTabEnabled;

    void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("MORE THAN ONE InGameMenuManager IN THE SCENE");
            foreach (Object @object in FindObjectsOfType(typeof(InGameMenuManager)))
            {
                Debug.LogError(@object.name + " Has InGameMenuManager", @object);
            }

            return;
        }

        _instance = this;
    }


    private void Update()
    {
        if (inOptions) return;

        if ((InputManager.Instance.Input.Player.Pause.WasPressedThisFrame() || (menuActive && InputManager.Instance.Input.UI.Cancel.WasPressedThisFrame())) && canPauseGame)
        {
            if (menuActive)
            {
                HideMenu();
            }
            else
            {
                ShowMenu();
            }
        }

        if (menuActive)
        {
            UpdateNavigation();
        }
        

        if(!altTabEnabled)
        {
            altTabEnableTimer += Time.deltaTime;
            if(altTabEnableTimer >= 2)
            {
                altTabEnabled = true;
            }
        }
    }

    public void UpdateSlider()
    {

    }    
    

    private void UpdateNavigation()
    {
        if (!menuActive || EventSystem.current == null) return;

        // Check for submit action
        if (InputManager.Instance.Input.UI.Select.WasPressedThisFrame() && selectedOption >= 0 && selectedOption < buttons.Length)
        {
            buttons[selectedOption]?.OnPointerClick(new PointerEventData(EventSystem.current));
            return;
        }

        // Handle mouse movement
        if (Mouse.current != null && Mouse.current.delta.ReadValue().magnitude > 0.01f)
        {
            // Mouse is moving, clear navigation selection
            if (selectedOption >= 0 && selectedOption < buttons.Length)
            {
                buttons[selectedOption]?.OnPointerExit(new PointerEventData(EventSystem.current));
            }
            selectedOption = -1;
            return;
        }

        // Handle stick navigation
        Vector2 navigation = InputManager.Instance.Input.UI.Navigation.ReadValue<Vector2>();

        // Check for vertical stick movement above threshold
        if (Mathf.Abs(navigation.y) > 0.5f) // Increased threshold for more intentional movement
        {
            // Check cooldown
            if (Time.unscaledTime >= lastNavigationTime + navigationCooldown)
            {
                // Clear previous selection
                if (selectedOption >= 0 && selectedOption < buttons.Length)
                {
                    buttons[selectedOption]?.OnPointerExit(new PointerEventData(EventSystem.current));
                }

                // Update selection based on direction
                if (navigation.y > 0)  // Up
                {
                    selectedOption--;
                }
                else  // Down
                {
                    selectedOption++;
                }

                // Clamp selection
                selectedOption = Mathf.Clamp(selectedOption, 0, buttons.Length - 1);

                // Highlight new selection
                if (selectedOption >= 0 && selectedOption < buttons.Length)
                {
                    buttons[selectedOption]?.OnPointerEnter(new PointerEventData(EventSystem.current));
                }

                lastNavigationTime = Time.unscaledTime;
            }
        }
        else
        {
            // Reset cooldown when stick returns to center
            lastNavigationTime = 0;
        }
    }



    public void ShowMenu()
    {
        if(buttons.Length > 0)
        {
            selectedOption = 0;
            buttons[selectedOption]?.OnPointerEnter(new PointerEventData(EventSystem.current));
        }

        TogglePause(true, ignoreAudio: false);
        menuActive = true;
        LoadSettings();
        UpdateSlider();
        menuPanel.SetActive(true);
        lastNavigationTime = 0f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        PlayerData.instace.isPaused = true;
        PlayerData.instace.playerController.DisableCameraMovement();
    }

    private void PauseVideo()
    {
        pausedVideos = new List<VideoPlayer>();
        foreach (VideoPlayer video in FindObjectsOfType<VideoPlayer>())
        {
            if(video.CompareTag("CutscenePlayer") == false && video.isPlaying == true)
            {
                video.Pause();
                pausedVideos.Add(video);
            }
        }
    }

    private void PauseAudio()
    {
        
        AudioManager.PauseSounds(isPaused: true);

        pausedSources = new List<AudioSource>();
        foreach (AudioSource source in FindObjectsOfType<AudioSource>())
        {
            if (source.isPlaying == true)
            {
                source.Pause();
                pausedSources.Add(source);
            }
        }
    }
    private void SaveSettings()
    {
        data = OptionsData.LoadData();

        OptionsData.SaveData(data);

        PlayerData.instace.playerController.UpdateMouseSensitivity();

        AudioManager.UpdateAudioVolume();
    }

    public void LoadSettings()
    {
        data = OptionsData.LoadData();
    }


    private void UnpauseAudio()
    {
        AudioManager.PauseSounds(isPaused: false);

        if (pausedSources == null)
        {
            return;
        }

        foreach (AudioSource source in pausedSources)
        {
            if (source != null)
            {
                source.UnPause();
            }
        }
    }

    private void UnpauseVideo()
    {
        if(pausedVideos == null)
        {
            return;
        }

        foreach(VideoPlayer video in pausedVideos)
        {
            if (video != null)
            {
                video.Play();
            }
        }
    }

    public void HideMenu()
    {
        if(buttons.Length > 0)
        {
            selectedOption = 0;
            buttons[selectedOption]?.OnPointerExit(new PointerEventData(EventSystem.current));
        }

        SaveSettings();

        TogglePause(false, ignoreAudio: false);

        menuActive = false;

        menuPanel.SetActive(false);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        PlayerData.instace.isPaused = false;

        PlayerData.instace.playerController.EnableCameraMovement();
    }
    public void SetIsInOptions(bool inOptions)
    {
        this.inOptions = inOptions;
    }



    public void TogglePause(bool pauseGame, bool ignoreAudio = false)
    {
        // set the time scale to 0 if we are paused, and back to 1 if we are unpaused
        Time.timeScale = pauseGame
            ? 0
            : 1;

        if (pauseGame)
        {
            if(!ignoreAudio)
            {
                PauseAudio();
            }
            PauseVideo();
        }
        else
        {
            if(!ignoreAudio)
            {
                UnpauseAudio();
            }
            UnpauseVideo();
        }
    }




    public void BackButtonClicked()
    {
        HideMenu();
    }


    public void ExitButtonClicked()
    {
        ShowConfirmationPanel();
    }


    
    public void OptionsButtonClicked()
    {
        HideMenu();
        optionMenuManager.ShowOptionMenu();
    }


    private void ShowConfirmationPanel()
    {
        confirmationPanel.SetActive(true);
    }

    public void ConfirmButtonClicked()
    {
        Time.timeScale = 1;

        EventAnalytics.SaveToFile(true);

        SceneController.LoadScene("MainMenuReal");
    }

    public void ExitToMainMenu_DEMO()
    {
        Time.timeScale = 1;

        SceneController.LoadScene("DemoMainMenu");
    }

    public void ExitToMainMenu()
    {
        SaveSettings();

        TogglePause(false, ignoreAudio: false);

        menuActive = false;

        menuPanel.SetActive(false);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        PlayerData.instace.isPaused = false;

        Time.timeScale = 1;

        if (onExitToMainMenu != null)
        {
            SafeUnityEventInvocation.Invoke_Safe(onExitToMainMenu);
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if(focus || inOptions || !altTabEnabled || !canPauseGame)
        {
            return;
        }

        if(!menuActive)
        {
            ShowMenu();
        }
    }

    public void SetCanPauseGame(bool value)
    {
        canPauseGame = value;
    }

    public void CancelButtonClicked()
    {
        confirmationPanel.SetActive(false);
    }
}
