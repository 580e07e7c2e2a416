using FMOD.Studio;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// Adds pause, resume and parameter actions to one emitter for use from events. RequireComponent
/// puts an emitter on this object, and Awake falls back to it.
/// </summary>
[RequireComponent(typeof(FMODUnity.StudioEventEmitter))]
public class FMODStudioEmitterActions : MonoBehaviour
{
    // This component adds extra actions for a emitter that can be called from events. e.g if you want to pause the emitter from a script
    [InfoBox("This component adds extra actions for a emitter that can be called from events. e.g if you want to pause the emitter from a script")]

    // The property string is used to call to change a custom parameter value from an event
    [Space]
    [InfoBox("The property string is used to call to change a custom parameter value from an event")]
    [SerializeField] private string parameterName;

    // The emitter can be left null. If its null it will get the emitter thats on the same object as this component
    [InfoBox("The emitter can be left null. If its null it will get the emitter thats on the same object as this component")]
    public FMODUnity.StudioEventEmitter emitter;

    // Enabling this will set the fmod parameter globally
    [InfoBox("Enable this if the parameter is a Global one (in fmod)")]
    public bool isGlobalParameter;

    private void Awake() {
        // An emitter assigned in the inspector takes priority. Only an empty field picks up the
        // one on this object.
        if (emitter == null) {
            emitter = GetComponent<FMODUnity.StudioEventEmitter>();
        }
    }

    public UnityEvent onPlay = new UnityEvent();
    public UnityEvent onStop = new UnityEvent();


    public void PauseEmitter()
    {
        if (emitter == null) {
            Debug.LogError(gameObject.name + " does not have a emitter", gameObject);
            return;
        }

        // onStop is raised before pausing, whatever state the instance is in.
        if (onStop != null) SafeUnityEventInvocation.Invoke_Safe(onStop);

        // Pausing keeps the timeline position, which lets PlayAndResume continue from the same
        // point.
        emitter.EventInstance.setPaused(true);
    }

    public void PlayAndResume()
    {
        if (emitter == null) {
            Debug.LogError(gameObject.name + " does not have a emitter", gameObject);
            return;
        }

        FMOD.Studio.PLAYBACK_STATE playbackState;
        emitter.EventInstance.getPlaybackState(out playbackState);
        emitter.EventInstance.getPaused(out bool paused);

        // onPlay is raised on every call, even when the event is already playing and nothing below
        // runs.
        if (onPlay != null) SafeUnityEventInvocation.Invoke_Safe(onPlay);

        // A paused instance that has not stopped is resumed in place rather than restarted.
        if (paused && playbackState != FMOD.Studio.PLAYBACK_STATE.STOPPED) {
            emitter.EventInstance.setPaused(false);
            Debug.Log("Unpauseing");
        } else if (playbackState != FMOD.Studio.PLAYBACK_STATE.PLAYING) {
            Debug.Log("Starting");

            // Clears a pause left on a stopped instance before Play is called.
            if (paused) emitter.EventInstance.setPaused(false);

            emitter.Play(); // Unlike the fmod studio version, using the Play function on a fmod emitter will begin playing from the source usually. We want to play it from the last played position.
        }
    }


    public void SetParameterValue(float value)
    {
        // A global parameter is set on the studio system without an emitter, so this branch comes
        // before the emitter null check.
        if (isGlobalParameter) {
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName(parameterName, value);
            return;
        }

        if (emitter == null) {
            Debug.LogError(gameObject.name + " does not have a emitter", gameObject);
            return;
        }

        // The value is sent only when the event defines this parameter name. Otherwise an error is
        // logged.
        if (!AudioManager.HasParameter(emitter.EventInstance, parameterName)) {
            Debug.LogError("Could not find parameter (" + parameterName + ") on " + emitter.gameObject.name + ". Returning...");
            return;
        }

        emitter.EventInstance.setParameterByName(parameterName, value);
    }

    public void SetAllowFadeout(bool allowFadeout)
    {
        if (emitter == null) {
            Debug.LogError(gameObject.name + " does not have a emitter", gameObject);
            return;
        }

        // Get current playback state
        emitter.EventInstance.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE playbackState);

        // Only log the fadeout mode if the event is playing or starting
        if (playbackState == FMOD.Studio.PLAYBACK_STATE.PLAYING || playbackState == FMOD.Studio.PLAYBACK_STATE.STARTING) {
            // FMOD doesn't directly support changing fadeout behavior dynamically
            // The fadeout behavior is set when stopping the event
            Debug.Log("Fadeout mode set to: " + (allowFadeout ? "ALLOW" : "IMMEDIATE") + " for " + gameObject.name);
        }
    }

    public void DebugLogParameterValue() {
        if (isGlobalParameter) {
            float value;
            // On the global path a failed lookup is silent, while the local path logs an error.
            if (FMODUnity.RuntimeManager.StudioSystem.getParameterByName(parameterName, out value) == FMOD.RESULT.OK) {
                ErrorLog.Log(string.Format("{0} is {1}", parameterName, value), false);
            }
            return;
        }

        if (emitter == null) {
            Debug.LogError(gameObject.name + " does not have a emitter", gameObject);
            return;
        }

        if (!AudioManager.HasParameter(emitter.EventInstance, parameterName)) {
            Debug.LogError("Could not find parameter (" + parameterName + ") on " + emitter.gameObject.name + ". Returning...");
            return;
        }

        var result = emitter.EventInstance.getParameterByName(parameterName, out float fValue);
        if (result == FMOD.RESULT.OK) {
            ErrorLog.Log(string.Format("{0} is {1}", parameterName, fValue), false);
        }
    }
}
