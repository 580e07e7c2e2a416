/*
 * Plays a flipbook cutscene from CutsceneData on a RawImage, timed by unscaled time, together with
 * FMOD audio and a snapshot. PlayCutscene checks the data and display, shows the first frame and
 * creates the audio instances. A coroutine then waits the set delay, starts the audio, begins
 * playback and pauses the gameplay buses 0.5 seconds later. Update picks the frame from elapsed
 * time times frameRate and ends the cutscene after the last frame or when Home is pressed.
 * EndCutscene stops that coroutine, resumes the buses, gives control back, invokes
 * onCutsceneComplete and releases the snapshot.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CutsceneController : MonoBehaviour {
    [Header("Cutscene Settings")]
    [SerializeField]
    private CutsceneData cutsceneData;

    [Header("Audio")]
    [ShowNonSerializedField]
    private List<EventInstance> audioInstances = new();

    [ShowNonSerializedField]
    private EventInstance snapshotInstance;

    [Header("Events")]
    public UnityEvent onCutsceneComplete;

    [SerializeField]
    // Inspector
    private bool
        assignCutSceneDisplayManually; // Since we can make several cutscenes in one scene, this fixes them from finding the same maincutscene display, usually used for pickup refrences that reuse the same flow

    // Inspector

    [SerializeField]
    [ShowIf("assignCutSceneDisplayManually")]
    private RawImage cutsceneDisplay;

    // Playback state
    private int currentFrameIndex = -1;
    /// <summary>
    /// A value of -1 or 0 turns off the mid-cutscene snapshot stop.
    /// </summary>
    private int stopSnapshotFrameIndex = -1;
    private bool isPlaying;
    private bool isWaitingToStart;
    private float cutsceneStartTime;
    private bool hasStoppedSnapshot;

    private bool canSkip;

    private void Start() {
        InitializeDisplay();
    }

    private void Update() {
        if (!isPlaying || !HasValidCutsceneData()) return;

        UpdateCutsceneFrame();
        CheckForSkipCutscene();
    }

    private void OnDestroy() {
        CleanupAudio();
    }

    public void PlayCutscene() {
        // A second call while a cutscene is running or waiting out its delay is ignored, so audio
        // instances are never created twice.
        if (isPlaying || isWaitingToStart) return;
        if (!ValidateCutsceneRequirements()) return;

        PrepareCutscene();

        isWaitingToStart = true;
        StartCoroutine(StartCutsceneWithDelay());
    }

    private void InitializeAudio() {
        if (cutsceneData == null) {
            Debug.LogError("Could not get cutscene data");
            return;
        }

        if (cutsceneData.audioClips.Length == 0) {
            Debug.LogError("No EventInstances assigned");
            return;
        }

        if (cutsceneData.CutsceneSnapshot.IsNull) {
            Debug.LogError("Cutscene snapshot not assigned");
            return;
        }

        // The snapshot is created before CleanupAudio runs, so that call only releases the clip
        // instances left from an earlier play.
        snapshotInstance = AudioManager.CreateEventInstance(cutsceneData.CutsceneSnapshot);
        AudioManager.SetEventInstancePos(snapshotInstance, Camera.main.transform.position);

        CleanupAudio();
        audioInstances.Clear();

        foreach (var instance in cutsceneData.audioClips) {
            if (instance.IsNull) {
                Debug.LogError("EventInstance is null. Skipping..");
                continue;
            }

            var newEventInstance = AudioManager.CreateEventInstance(instance);
            AudioManager.SetEventInstancePos(newEventInstance, Camera.main.transform.position);
            audioInstances.Add(newEventInstance);
        }

        hasStoppedSnapshot = false;
    }

    private void InitializeDisplay() {
        if (CutsceneManager.Instance != null && !assignCutSceneDisplayManually)
            cutsceneDisplay = CutsceneManager.Instance.cutsceneRawimage;
    }

    private bool HasValidCutsceneData() {
        return cutsceneData != null && cutsceneData.animationFrames != null && cutsceneData.animationFrames.Length > 0;
    }

    private bool ValidateCutsceneRequirements() {
        if (cutsceneData == null) {
            Debug.LogWarning("CutsceneController: No cutscene data assigned.");
            return false;
        }

        // The shared display is fetched again at play time unless it is set by hand, so a manager
        // created after Start is still found.
        if (!assignCutSceneDisplayManually) cutsceneDisplay = CutsceneManager.Instance?.cutsceneRawimage;

        if (cutsceneDisplay == null) {
            ErrorLog.Log("CutsceneController: Cannot find cutscene display, refusing to play cutscene.");
            return false;
        }

        return true;
    }

    private void PrepareCutscene() {
        if (HasValidCutsceneData()) cutsceneDisplay.texture = cutsceneData.animationFrames[0];

        currentFrameIndex = 0;

        stopSnapshotFrameIndex = cutsceneData.GetStopSnapShotFrame();

        InitializeAudio();
    }

    private System.Collections.IEnumerator StartCutsceneWithDelay() {
        // Realtime waits ignore Time.timeScale, so the delay and the later pause keep running
        // while the game is paused.
        yield return new WaitForSecondsRealtime(cutsceneData.delayCutscene);

        PlayAudio();

        BeginCutscene();

        yield return new WaitForSecondsRealtime(0.5f);

        AudioManager.PauseForCutscene(true);
    }

    private void PlayAudio() {
        if (snapshotInstance.isValid())
            snapshotInstance.start();
        else
            Debug.LogError("Could not start snapshotInstance");
        foreach (var instance in audioInstances) {
            instance.start();
            Debug.Log("Playing");
        }
    }

    private void BeginCutscene() {
        if (HasValidCutsceneData() && currentFrameIndex == 0)
            cutsceneDisplay.texture = cutsceneData.animationFrames[0];

        SetGameState(false);

        // Frame timing is measured from this unscaled start time.
        cutsceneStartTime = Time.unscaledTime;
        isWaitingToStart = false;
        isPlaying = true;
        canSkip = true;
    }

    private void UpdateCutsceneFrame() {
        // For example, at frameRate 12 and 2.5 seconds elapsed, the target is frame 30. With 30
        // frames that is past the last index, so the cutscene ends.
        int targetFrame = Mathf.FloorToInt((Time.unscaledTime - cutsceneStartTime) * cutsceneData.frameRate);

        // This runs once, and only when a stop frame above 0 is set. It compares the last shown
        // frame, so it fires on the update after that frame appears. It also resumes the gameplay
        // buses before the cutscene ends; EndCutscene resumes them in any case.
        if (stopSnapshotFrameIndex > 0 && !hasStoppedSnapshot && currentFrameIndex >= stopSnapshotFrameIndex) {
            StopSnapshot();
            UnPauseSounds();
        }

        if (targetFrame >= cutsceneData.animationFrames.Length) {
            EndCutscene();
            return;
        }

        // The texture changes only when the frame index changes, and frames are skipped when
        // updates come slower than frameRate.
        if (targetFrame != currentFrameIndex) {
            currentFrameIndex = targetFrame;
            cutsceneDisplay.texture = cutsceneData.animationFrames[currentFrameIndex];
        }
    }

    private void CheckForSkipCutscene() {
        if (!canSkip) return;

        // Home skips the cutscene at any point after BeginCutscene.
        if (Input.GetKeyDown(KeyCode.Home)) EndCutscene();
    }

    private void EndCutscene() {
        isPlaying = false;
        // A cutscene that ends before its pause call must not pause the gameplay buses afterwards.
        StopAllCoroutines();
        UnPauseSounds();

        SetGameState(true);

        onCutsceneComplete?.Invoke_Safe();

        // StopSnapshot is guarded by its flag, so a snapshot already released at the stop frame is
        // not released twice.
        StopSnapshot();
    }

    private void SetGameState(bool enableGameplay) {
        if (PlayerData.instace != null) {
            PlayerData.instace.canMove = enableGameplay;
            PlayerData.instace.canRotate = enableGameplay;
        }

        if (InGameMenuManager.Instance != null) {
            InGameMenuManager.Instance.SetCanPauseGame(enableGameplay);
            InGameMenuManager.Instance.TogglePause(!enableGameplay, true);
        }

        // The cutscene display is shown only while gameplay is disabled.
        if (cutsceneDisplay != null) cutsceneDisplay.gameObject.SetActive(!enableGameplay);
    }

    private void CleanupAudio() {
        // Each clip instance is stopped at once and released. The list itself is left for
        // InitializeAudio to clear.
        if (audioInstances != null)
            foreach (var instance in audioInstances)
                AudioManager.CleanUpSpecific(instance);
    }

    private void StopSnapshot() {
        if (!hasStoppedSnapshot) {
            AudioManager.CleanUpSpecific(snapshotInstance);
            hasStoppedSnapshot = true;
        }
    }

    private void UnPauseSounds() {
        AudioManager.PauseForCutscene(false);
    }
}
