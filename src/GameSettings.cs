/*
 * Static settings hub in which each property in the Central Settings region reads or writes one
 * field of an OptionsData object, loaded by OptionsData.LoadData on first access and cached until
 * ReloadSettings clears it. The public setters change that cached object and then push the value
 * out to the engine or audio layer: FMOD buses, Application.targetFrameRate,
 * QualitySettings.vSyncCount, or the textures held by ResolutionHandler. Changes are only written
 * to storage when SaveSettings runs. ResetToDefaults writes defaults to storage but leaves the
 * cached object as it is. Resolution and dithering changes load textures through Addressables
 * asynchronously before handing them to ResolutionHandler.
 */
using Unity.Mathematics;
using System;
using System.Threading.Tasks;

using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;


/// <summary>
/// Central hub for settings management
/// </summary>
public static class GameSettings
{
    /// <summary>
    /// The int values are stored as ResolutionIndex: Intended is 0, Higher is 1 and Highest is 2.
    /// SettingsUI_ResolutionDropdown casts its option index straight to this enum, so the order
    /// here must match the dropdown options.
    /// </summary>
    public enum Resolution_Options
    {
        Intended,
        Higher,
        Highest
    }
    #region Audio
    /// <summary>
    /// The value is clamped to 0..1 before it reaches both FMOD and the stored setting, so 1.4 is
    /// stored as 1. The other three volume setters follow the same pattern.
    /// </summary>
    public static void SetMasterVolume(float volume01)
    {
        volume01 = Mathf.Clamp01(volume01);
        AudioManager.SetFMODVolume(volume01, FMODBusTypes.Master);
        MasterVolume = volume01;
    }
    public static float GetMasterVolume()
        => MasterVolume;

    public static void SetMusicVolume(float volume01)
    {
        volume01 = Mathf.Clamp01(volume01);
        AudioManager.SetFMODVolume(volume01, FMODBusTypes.Music);
        MusicVolume = volume01;
    }
    public static float GetMusicVolume()
        => MusicVolume;

    public static void SetSFXVolume(float volume01)
    {
        volume01 = Mathf.Clamp01(volume01);
        AudioManager.SetFMODVolume(volume01, FMODBusTypes.Sfx);
        SfxVolume = volume01;
    }
    public static float GetSFXVolume()
        => SfxVolume;

    public static void SetAmbienceVolume(float volume01)
    {
        volume01 = Mathf.Clamp01(volume01);
        AudioManager.SetFMODVolume(volume01, FMODBusTypes.Ambience);
        AmbVolume = volume01;
    }
    public static float GetAmbienceVolume()
        => AmbVolume;

    /// <summary>
    /// Each stored volume is re-sent through its setter, which pushes the saved levels to FMOD
    /// after a reload and clamps any out-of-range stored value as it does so.
    /// </summary>
    public static void ApplyAllVolumes()
    {
        SetMasterVolume(MasterVolume);
        SetMusicVolume(MusicVolume);
        SetSFXVolume(SfxVolume);
        SetAmbienceVolume(AmbVolume);
    }

    #endregion
    #region Bayer Filter and Post Processing
    private const string bayerPath = "bayer_pattern";
    /// <summary>
    /// Holds the texture from the last successful load; if every load fails it stays null, and
    /// SetTextureToBayer then does nothing.
    /// </summary>
    private static Texture bayerPattern;
    public static bool IsBayerActive()
        => Dithering;
    /// <summary>
    /// Passing null to ResolutionHandler clears the dither texture, and the flag goes false in the
    /// cached options.
    /// </summary>
    public static void DeactivateBayer()
    {
        Dithering = false;
        ResolutionHandler.UpdaterDitherTex(null);
    }
    /// <summary>
    /// The asset is loaded on each call, unlike FetchRenderTexture, which skips the load when a
    /// texture is already held. On failure the error is logged and the previous bayerPattern is
    /// kept.
    /// </summary>
    private static async Task FetchBayerTexture()
    {
        var handle = Addressables.LoadAssetAsync<Texture2D>(bayerPath);
        await handle.Task;
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            bayerPattern = handle.Result;
        }
        else
        {
            Debug.LogError("Bayer pattern not loaded from addressable");
        }
    }
    /// <summary>
    /// Dithering becomes true even when the load failed; the texture is only applied when one is
    /// held.
    /// </summary>
    public static async Task ActivateBayer()
    {
        await FetchBayerTexture();
        Dithering = true;
        SetTextureToBayer();
    }
    private static void SetTextureToBayer()
    {
        if (bayerPattern != null) ResolutionHandler.UpdaterDitherTex(bayerPattern);
    }
    /// <summary>
    /// Re-applies the stored Dithering flag. The ActivateBayer task is not awaited, so this returns
    /// before the texture has loaded.
    /// </summary>
    public static void UpdateBayer()
    {
        if (Dithering)
        {
            ActivateBayer();
        }
        else
        {
            DeactivateBayer();
        }
    }
    #endregion

    #region Graphics
    /// <summary>
    /// Unity treats -1 for Application.targetFrameRate as the platform's default rate rather than a
    /// fixed cap.
    /// </summary>
    private const int UNCLAMPED_FPS = -1;
    public static void LimitFPS()
    {
        // The cap is always 60. Only this value and -1 are written by these two methods.
        MaxFPS = 60;
        UpdateFps();
    }
    public static void NoLimitFPS()
    {
        MaxFPS = UNCLAMPED_FPS;
        UpdateFps();
    }
    public static bool GetIsFPSUnclamped()
        => MaxFPS == UNCLAMPED_FPS;


    /// <summary>
    /// These values go into QualitySettings.vSyncCount: 1 waits for every vertical blank, and 0
    /// does not wait.
    /// </summary>
    private const int VSYNC_ENABLED = 1;
    private const int VSYNC_DISABLED = 0;

    public static void EnableVsync()
    {
        Vsync = true;
        UpdateVsync();
    }
    public static void DisableVsync()
    {
        Vsync = false;
        UpdateVsync();
    }

    private static int GetVsyncNum()
    {
        if (Vsync) return VSYNC_ENABLED;
        return VSYNC_DISABLED;
    }
    public static void UpdateVsync()
    {
        QualitySettings.vSyncCount = GetVsyncNum();
    }
    public static bool GetIsVsynced()
        => Vsync;

    /// <summary>
    /// Only this method and UpdateVsync write to the engine. Setting MaxFPS or Vsync directly
    /// changes the stored value but not the running game.
    /// </summary>
    public static void UpdateFps()
    {
        Application.targetFrameRate = MaxFPS;

    }
    #endregion

    #region Localization
    /// <summary>
    /// Stored as the raw enum int, which starts at English = 2; the language dropdown subtracts
    /// the 2.
    /// </summary>
    public static void SetLanguage(Localization.Languages language)
    {
        LanguageIndex = (int)language;
        Localization.SetLanguage(language);
    }
    /// <summary>
    /// The stored int is cast back to the enum with no range check.
    /// </summary>
    public static Localization.Languages GetLanguage()
        => (Localization.Languages)LanguageIndex;
    #endregion
    #region Controls

    /// <summary>
    /// Only the stored flag changes here. Input code has to read InvertY or IsMouseInverted to use
    /// it.
    /// </summary>
    public static void InvertMouse()
        => InvertY = true;
    public static void NormalMouse()
        => InvertY = false;
    public static bool IsMouseInverted()
        => InvertY;
    /// <summary>
    /// The sensitivity is stored exactly as given, with no clamping.
    /// </summary>
    public static void SetMouseSensitivity(float sensitivity)
    {
        MouseSensitivity = sensitivity;
    }

    public static float GetMouseSensitivity()
        => MouseSensitivity;
    #endregion

    #region Resolution
    /// <summary>
    /// Backed by the ResolutionIndex int in OptionsData, so the choice persists with the other
    /// options.
    /// </summary>
    public static Resolution_Options CurrentResolution { get { return (Resolution_Options)ResolutionIndex; } set { ResolutionIndex = (int)value; } }
    /// <summary>
    /// Each size is a multiple of 320x180 and keeps a 16:9 ratio: 480x270 is 1.5 times the base and
    /// 960x540 is 3 times.
    /// </summary>
    private static int2 Intended_Resolution = new int2(320, 180);
    private static int2 Higher_Resolution = new int2(480, 270);
    private static int2 Highest_Resolution = new int2(960, 540);

    /// <summary>
    /// originalRenderTex is the template asset, loaded once. renderTex is the runtime copy owned
    /// here and replaced on every resolution change.
    /// </summary>
    private static RenderTexture originalRenderTex;
    private static RenderTexture renderTex;

    private const string renderTexturePath = "final_game_texture";

    /// <summary>
    /// The asset is only loaded while no template is held. On failure an error is logged and the
    /// template stays null, which makes CreateNewRenderTex use its fallback settings.
    /// </summary>
    private static async Task FetchRenderTexture()
    {
        if (originalRenderTex == null)
        {
            var handle = Addressables.LoadAssetAsync<RenderTexture>(renderTexturePath);
            await handle.Task;
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                originalRenderTex = handle.Result;
            }
            else
            {
                Debug.LogError("trying to fetch the render texture was unsuccessful");
                return;
            }
        }
    }

    /// <summary>
    /// The old texture is released and then destroyed before it is replaced, so its GPU memory is
    /// freed. The new texture copies depth, format, filtering, wrap, anisotropy and antialiasing
    /// from the template, so only the size changes. For example, 480x270 is named "Updated
    /// RenderTex |480x270".
    /// </summary>
    private static void CreateNewRenderTex(int2 sizeXY)
    {
        if (renderTex != null)
        {
            renderTex.Release();
            UnityEngine.Object.DestroyImmediate(renderTex);
        }
        if (originalRenderTex != null)
        {
            renderTex = new RenderTexture(sizeXY.x, sizeXY.y, (originalRenderTex as RenderTexture).depth)
            {
                format = (originalRenderTex as RenderTexture).format,
            };
            renderTex.filterMode = originalRenderTex.filterMode;
            renderTex.wrapMode = originalRenderTex.wrapMode;
            renderTex.anisoLevel = originalRenderTex.anisoLevel;
            renderTex.antiAliasing = (originalRenderTex as RenderTexture).antiAliasing;
            renderTex.name = "Updated RenderTex |" + sizeXY.x + "x" + sizeXY.y;
        }
        else
        {
            // Fallback used when the template could not be loaded: 24-bit depth and point
            // filtering.
            renderTex = new RenderTexture(sizeXY.x, sizeXY.y, 24)
            {
                name = "Updated RenderTex |" + sizeXY.x + "x" + sizeXY.y
            };
            renderTex.filterMode = FilterMode.Point;
        }
        renderTex.Create();
    }

    /// <summary>
    /// The steps run in a fixed order: fetch the template, build the sized copy, then hand the copy
    /// to ResolutionHandler.
    /// </summary>
    private static async Task SetResolution(int2 sizeXY)
    {
        await FetchRenderTexture();
        CreateNewRenderTex(sizeXY);
        ResolutionHandler.UpdateRenderTex(renderTex);
    }

    public static async Task SetResolution(Resolution_Options newResolution)
    {
        // Selecting the option that is already stored does nothing, so no texture is built in that
        // case.
        if (CurrentResolution == newResolution)
        {
            return;
        }
        // The stored index changes before the texture is built, so it keeps the new value even if
        // the template load fails.
        CurrentResolution = newResolution;
        switch (CurrentResolution)
        {
            case Resolution_Options.Intended:
                await SetResolution(Intended_Resolution);
                break;
            case Resolution_Options.Higher:
                await SetResolution(Higher_Resolution);
                break;
            case Resolution_Options.Highest:
                await SetResolution(Highest_Resolution);
                break;
        }
        Debug.Log($"resolution updated to {renderTex.width}-{renderTex.height}");
    }

    #endregion
    #region Central Settings
    private static OptionsData _optionsData;
    /// <summary>
    /// The ??= operator loads the data only while the cache is null. The first read after
    /// ReloadSettings therefore loads it again.
    /// </summary>
    public static OptionsData optionsData
    {
        get
        {
            return _optionsData ??= OptionsData.LoadData();
        }
        set
        {
            _optionsData = value;
        }
    }
    #region Display
    /// <summary>
    /// This and the other property wrappers below only forward to OptionsData fields. None of them
    /// validates the value or saves it.
    /// </summary>
    public static bool Fullscreen
    {
        get
        {
            return optionsData.fullscreen;
        }
        set
        {
            optionsData.fullscreen = value;
        }
    }

    public static bool FixedAspect
    {
        get
        {
            return optionsData.fixedAspect;
        }
        set
        {
            optionsData.fixedAspect = value;
        }
    }

    public static bool DisplayMode
    {
        get
        {
            return optionsData.displayMode;
        }
        set
        {
            optionsData.displayMode = value;
        }
    }

    public static bool Dithering
    {
        get
        {
            return optionsData.dithering;
        }
        set
        {
            optionsData.dithering = value;
        }
    }

    public static int ResolutionIndex
    {
        get
        {
            return optionsData.resolutionIndex;
        }
        set
        {
            optionsData.resolutionIndex = value;
        }
    }

    public static int LanguageIndex
    {
        get
        {
            return optionsData.languageIndex;
        }
        set
        {
            optionsData.languageIndex = value;
        }
    }

    public static bool ScreenShake
    {
        get
        {
            return optionsData.screenShake;
        }
        set
        {
            optionsData.screenShake = value;
        }
    }
    /// <summary>
    /// LimitFPS and NoLimitFPS store 60 or -1 here, but any int can be assigned directly.
    /// </summary>
    public static int MaxFPS
    {
        get
        {
            return optionsData.maxFPS;
        }
        set
        {
            optionsData.maxFPS = value;
        }
    }
    public static bool Vsync
    {
        get
        {
            return optionsData.Vsync;
        }
        set
        {
            optionsData.Vsync = value;
        }
    }
    public static int FieldOfView
    {
        get
        {
            return optionsData.fieldOfView;
        }
        set
        {
            optionsData.fieldOfView = value;
        }
    }
    #endregion
    #region Audio
    /// <summary>
    /// Backed by the gameVolume field.
    /// </summary>
    public static float MasterVolume
    {
        get
        {
            return optionsData.gameVolume;
        }
        set
        {
            optionsData.gameVolume = value;
        }
    }

    public static float MusicVolume
    {
        get
        {
            return optionsData.musicVolume;
        }
        set
        {
            optionsData.musicVolume = value;
        }
    }

    public static float SfxVolume
    {
        get
        {
            return optionsData.sfxVolume;
        }
        set
        {
            optionsData.sfxVolume = value;
        }
    }

    public static float AmbVolume
    {
        get
        {
            return optionsData.ambVolume;
        }
        set
        {
            optionsData.ambVolume = value;
        }
    }
    #endregion
    #region Controls
    public static bool InvertY
    {
        get
        {
            return optionsData.invertY;
        }
        set
        {
            optionsData.invertY = value;
        }
    }

    public static float MouseSensitivity
    {
        get
        {
            return optionsData.mouseSens;
        }
        set
        {
            optionsData.mouseSens = value;
        }
    }

    /// <summary>
    /// Key bindings are kept as plain ints, and nothing here checks their range.
    /// </summary>
    public static int ControlForward
    {
        get
        {
            return optionsData.control_forward;
        }
        set
        {
            optionsData.control_forward = value;
        }
    }
    public static int ControlBackwards
    {
        get
        {
            return optionsData.control_backwards;
        }
        set
        {
            optionsData.control_backwards = value;
        }
    }
    public static int ControlLeft
    {
        get
        {
            return optionsData.control_left;
        }
        set
        {
            optionsData.control_left = value;
        }
    }
    public static int ControlRight
    {
        get
        {
            return optionsData.control_right;
        }
        set
        {
            optionsData.control_right = value;
        }
    }
    public static int ControlCrouch
    {
        get
        {
            return optionsData.control_crouch;
        }
        set
        {
            optionsData.control_crouch = value;
        }
    }
    public static int ControlInteract
    {
        get
        {
            return optionsData.control_Interact;
        }
        set
        {
            optionsData.control_Interact = value;
        }
    }
    public static int ControlInteract2
    {
        get
        {
            return optionsData.control_Interact2;
        }
        set
        {
            optionsData.control_Interact2 = value;
        }
    }
    public static int ControlJump
    {
        get
        {
            return optionsData.control_jump;
        }
        set
        {
            optionsData.control_jump = value;
        }
    }
    #endregion

    public static void SaveSettings()
    {
        // Saves the cached object, loading it first if nothing has read a setting yet.
        OptionsData.SaveData(optionsData);
    }

    public static void ResetToDefaults()
    {
        // Defaults are written to storage while the cached object keeps its old values. Until
        // ReloadSettings runs, reads still return the old values, and a later SaveSettings writes
        // them back over the defaults.
        OptionsData.SaveData(OptionsData.GetDefaultSettings());
    }
    public static void DeleteSettings()
    {
        // Removes the stored "OptionsDataKey" entry and saves PlayerPrefs straight away. The
        // cached object is not touched.
        PlayerPrefs.DeleteKey("OptionsDataKey");
        PlayerPrefs.Save();
    }
    public static void ReloadSettings()
    {
        // Only the cache is cleared. Volumes, frame rate, vsync and dithering are not re-applied
        // here; SettingsUI_LoadSettings does that after calling this.
        _optionsData = null;
    }
    #endregion

    /// <summary>
    /// Only the stored flag changes.
    /// </summary>
    public static void EnableScreenshake()
    {
        ScreenShake = true;
    }
    public static void DisableScreenshake()
    {
        ScreenShake = false;
    }
}
