/*
 * Estimates how much geometry blocks a sound on its way to the player's camera listener and writes
 * the result to the emitter's "Occlusion" parameter. Start finds the emitter, turns the component
 * off when there is none or it has no event, and reads the event's max distance. Each physics
 * step, FixedUpdate fetches the listener and reads the instance's state. It casts lines only when
 * the sound is not virtual, is playing or alwaysCheck is set, and is within max distance.
 * OccludeBetween casts eleven lines between points spread around the sound and the listener and
 * sends the fraction that hit.
 */
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

public class AudioOccluder : MonoBehaviour {
    [InfoBox("The emitter can be left null. If its null it will get the emitter thats on the same object as this component")]
    [SerializeField]
    private StudioEventEmitter studioEventEmitter;

    [Header("Occlusion Options")]
    [SerializeField]
    [Range(0, 10)]
    private float soundOcclusionWidening = 1;

    [SerializeField]
    [Range(0, 10)]
    private float playerOcclusionWidening = 1;

    [SerializeField]
    private LayerMask occlusionLayer = 1 << 21;

    private EventInstance audioInstance;
    private EventDescription audioDes;
    private StudioListener listener;
    /// <summary>
    /// alwaysCheck makes the check run whatever the playback state is.
    /// </summary>
    private bool IsPlaying => alwaysCheck || pb == PLAYBACK_STATE.PLAYING;

    private PLAYBACK_STATE pb;

    [SerializeField]
    private bool alwaysCheck;

    private bool audioIsVirtual;

    private float maxDistance;

    private float listenerDistance;

    private float lineCastHitCount;
    private Color color;

    private void Start() {
        if (studioEventEmitter == null) studioEventEmitter = GetComponent<StudioEventEmitter>();

        if (studioEventEmitter == null) {
            enabled = false;
            return;
        }

        if (!IsEventValid()) {
            Debug.LogWarning("AudioOccluder on " + gameObject.name + ": No FMOD event assigned!");
            enabled = false;
            return;
        }

        // Layer 7 is always cleared from the mask, so colliders on it never count as occluders
        // whatever the inspector sets.
        occlusionLayer &= ~(1 << 7);
        AudioManager.GetEventDescription(studioEventEmitter.EventReference, out audioDes);
        // maxDistance limits the check in FixedUpdate to listeners the event can still be heard
        // by.
        audioDes.getMinMaxDistance(out _, out maxDistance);
        listener = PlayerData.instace?.playerCameraTransform.GetComponent<StudioListener>();
    }

    public void ForceOccludeCheck() {
        if (!IsEventInstanceValid()) return;

        audioInstance = studioEventEmitter.EventInstance;
        // Uses whatever listener Start or the last FixedUpdate stored, and sends the parameter at
        // once.
        OccludeBetween(transform.position, listener.transform.position);
    }

    private bool IsEventValid() {
        if (studioEventEmitter == null) return false;

        if (studioEventEmitter.EventReference.IsNull) return false;

        return true;
    }

    private bool IsEventInstanceValid() {
        if (!IsEventValid()) return false;

        return studioEventEmitter.EventInstance.isValid();
    }

    private void FixedUpdate() {
        // The listener is fetched again each step, and the step is skipped when there is no player
        // or the camera has no StudioListener.
        if (!(PlayerData.instace?.playerCameraTransform.TryGetComponent(out listener) ?? false)) return;

        if (!IsEventInstanceValid()) return;

        audioInstance = studioEventEmitter.EventInstance;
        audioInstance.isVirtual(out audioIsVirtual);
        audioInstance.getPlaybackState(out pb);

        listenerDistance = Vector3.Distance(transform.position, listener.transform.position);
        if (!audioIsVirtual && IsPlaying && listenerDistance <= maxDistance)
            OccludeBetween(transform.position, listener.transform.position);

        // The count is reset after the parameter was already sent, so each check starts from zero.
        lineCastHitCount = 0;
    }

    private void OccludeBetween(Vector3 sound, Vector3 listener) {
        // Left, right, up and down points around both ends give a 3 by 3 grid of lines plus an
        // upper and a lower line, 11 in all, which matches the divisor in UpdateParameter.
        lineCastHitCount = 0;
        Vector3 soundLeft = CalculatePoint(sound, listener, soundOcclusionWidening, true);
        Vector3 soundRight = CalculatePoint(sound, listener, soundOcclusionWidening, false);
        Vector3 soundUp = new Vector3(sound.x, sound.y + soundOcclusionWidening, sound.z);
        Vector3 soundDown = new Vector3(sound.x, sound.y - soundOcclusionWidening, sound.z);

        Vector3 listenerLeft = CalculatePoint(listener, sound, playerOcclusionWidening, true);
        Vector3 listenerRight = CalculatePoint(listener, sound, playerOcclusionWidening, false);
        // The listener's vertical spread is half its widening, while the sound's is the full
        // widening.
        Vector3 listenerUp = new Vector3(listener.x, listener.y + playerOcclusionWidening * 0.5f, listener.z);
        Vector3 listenerDown = new Vector3(listener.x, listener.y - playerOcclusionWidening * 0.5f, listener.z);

        CastLine(soundLeft, listenerLeft);
        CastLine(soundLeft, listener);
        CastLine(soundLeft, listenerRight);

        CastLine(sound, listenerLeft);
        CastLine(sound, listener);
        CastLine(sound, listenerRight);

        CastLine(soundRight, listenerLeft);
        CastLine(soundRight, listener);
        CastLine(soundRight, listenerRight);

        CastLine(soundUp, listenerUp);
        CastLine(soundDown, listenerDown);

        if (playerOcclusionWidening == 0 || soundOcclusionWidening == 0)
            color = Color.blue;
        else
            color = Color.green;

        UpdateParameter();
    }

    /// <summary>
    /// Returns a point m units to one side of a, at right angles to the line toward b in the XZ
    /// plane, keeping a's height. The local y holds the z value. For example a = (0,0,0), b =
    /// (0,0,10) and m = 1 give dist 10 and topPart 0.1, so the true branch gives (-1,0,0) and the
    /// false branch gives (1,0,0).
    /// </summary>
    private Vector3 CalculatePoint(Vector3 a, Vector3 b, float m, bool posOrneg) {
        float x, y;
        float dist = Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));
        float topPart = m / dist;
        if (posOrneg) {
            x = a.x + topPart * (a.z - b.z);
            y = a.z - topPart * (a.x - b.x);
        }
        else {
            x = a.x - topPart * (a.z - b.z);
            y = a.z + topPart * (a.x - b.x);
        }

        return new Vector3(x, a.y, y);
    }

    private void CastLine(Vector3 start, Vector3 end) {
        // Trigger colliders are ignored, and each line adds at most one, however many colliders it
        // crosses.
        if (Physics.Linecast(start, end, out var hit, occlusionLayer,
                QueryTriggerInteraction.Ignore)) lineCastHitCount++;
    }

    public void UpdateParameter() {
        // The parameter runs from 0 to 1. For example, 4 blocked lines out of 11 send about 0.36.
        audioInstance.setParameterByName("Occlusion", lineCastHitCount / 11);
    }
}
