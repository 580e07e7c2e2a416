/*
 * Singleton that keeps FMOD ambience emitters playing: one toneverb emitter under the main camera
 * and four spatial emitters under this object. The Check methods find or create each emitter
 * object and StudioEventEmitter by name, register a newly cached emitter's instance with
 * AudioManager, and start playback if it is not playing. They run on Awake, on the enable calls
 * and on every SetArea, so SetArea restarts any emitter that was stopped. LateUpdate moves the
 * four spatial emitters each frame to the corners of a square around the camera mover.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

public class ToneVerbManager : MonoBehaviour
{
    public const string FMOD_AREAFMOD_PARAMETER = "AreaFMOD";
    public const string FMOD_INTERIORDENSITY_PARAMETER = "InteriorDensity";

    /// <summary>
    /// Child names used for lookup, so emitters that already exist are reused; the spatial name is
    /// followed by an index from 0 to 3.
    /// </summary>
    const string TONEVERB_EMITTER_GAMEOBJECT_NAME = "ToneVerbManager Emitter";
    const string SPACIAL_EMITTER_GAMEOBJECT_NAME = "Spatial Emitter ";

    static ToneVerbManager instance;
    public static ToneVerbManager Instance => instance;

    [Header("Toneverb")]
    public EventReference toneVerbEvent;

    [Header("Spatial")]
    public EventReference spatialEvent;
    [MinValue(0)] public float spatialDistance = 10f;
    [Header("Debug")]
    [SerializeField, ReadOnly] private bool debugMuteSpatial;
    [SerializeField, ReadOnly] private bool debugMuteToneverb;
    GameObject toneverbEmitterObj;
    FMODUnity.StudioEventEmitter toneverbEmitter;

    /// <summary>
    /// Parallel arrays: slot i of each refers to the same spatial emitter.
    /// </summary>
    GameObject[] spatialEmitterObjects = new GameObject[4];
    FMODUnity.StudioEventEmitter[] spatialEmitters = new FMODUnity.StudioEventEmitter[4];

    [SerializeField, ReadOnly] ToneVerbArea currentArea;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Removes only this component from a duplicate, leaving its GameObject in place.
            Destroy(this);
            return;
        }
        CheckPlayingState();
    }

    private void LateUpdate()
    {
        for (int i = 0; spatialEmitterObjects.Length > i; i++)
        {
            UpdateSpatialEmitterPos(i);
        }
    }

    private void CheckPlayingState()
    {
        CheckToneverb();
        CheckSpatial();
    }

    private void CheckToneverb()
    {
        if (toneverbEmitterObj == null)
        {
            // Requires Camera.main; the lookup checks the camera's direct children by name.
            toneverbEmitterObj = Camera.main.transform.Find(TONEVERB_EMITTER_GAMEOBJECT_NAME)?.gameObject;
            if (toneverbEmitterObj == null)
            {
                toneverbEmitterObj = new GameObject(TONEVERB_EMITTER_GAMEOBJECT_NAME);
                toneverbEmitterObj.transform.parent = Camera.main.transform;
                toneverbEmitterObj.transform.localPosition = Vector3.zero;
                toneverbEmitterObj.transform.rotation = Quaternion.identity;
            }
        }
        if (toneverbEmitter == null)
        {
            toneverbEmitter = toneverbEmitterObj.GetComponent<StudioEventEmitter>();
            if (toneverbEmitter == null)
            {
                toneverbEmitter = toneverbEmitterObj.AddComponent<StudioEventEmitter>();
                // The event is assigned only to a newly added emitter; an emitter that already
                // exists keeps its own event.
                toneverbEmitter.EventReference = toneVerbEvent;
            }
            // Registered once for each newly cached emitter reference, not on every check.
            AudioManager.AddInstance(toneverbEmitter.EventInstance);
        }
        if (!toneverbEmitter.IsPlaying())
        {
            toneverbEmitter.Play();
        }
    }

    private void CheckSpatial()
    {
        for (int i = 0; i < spatialEmitterObjects.Length; i++)
        {
            if (spatialEmitterObjects[i] == null)
            {
                spatialEmitterObjects[i] = gameObject.transform.Find(SPACIAL_EMITTER_GAMEOBJECT_NAME + i.ToString())?.gameObject;
                if (spatialEmitterObjects[i] == null)
                {
                    spatialEmitterObjects[i] = new GameObject(SPACIAL_EMITTER_GAMEOBJECT_NAME + i.ToString());
                    spatialEmitterObjects[i].transform.parent = gameObject.transform;
                }
            }

            if (spatialEmitters[i] == null)
            {
                spatialEmitters[i] = spatialEmitterObjects[i].GetComponent<StudioEventEmitter>();
                if (spatialEmitters[i] == null)
                {
                    spatialEmitters[i] = spatialEmitterObjects[i].AddComponent<StudioEventEmitter>();
                    spatialEmitters[i].EventReference = spatialEvent;
                }
                // Registered once for each newly cached emitter reference, as for the toneverb
                // emitter.
                AudioManager.AddInstance(spatialEmitters[i].EventInstance);
            }

            if (!spatialEmitters[i].IsPlaying())
            {
                spatialEmitters[i].Play();
            }
        }
    }

    private void UpdateSpatialEmitterPos(int index)
    {
        if (spatialEmitterObjects[index] == null)
        {
            // Rebuilds missing emitter objects before placing them.
            CheckSpatial();
        }

        if (spatialEmitterObjects[index] == null)
        {
            Debug.LogError("Could not get spatial emitters");
            return;
        }

        // Emitters are centred on the camera mover, not on this object.
        Vector3 worldPos = MainCameraMover.instance.transform.position;
        Vector3 otherPos = Vector3.zero;
        switch (index)
        {
            // Offsets follow world axes and do not turn with the camera. Slots 0 and 1 are
            // front-left and front-right, 2 and 3 back-left and back-right; with spatialDistance
            // 10 each corner is about 14.1 units away diagonally.
            case 0:
                otherPos = (Vector3.forward + -Vector3.right) * spatialDistance;
                break;
            case 1:
                otherPos = (Vector3.forward + Vector3.right) * spatialDistance;
                break;
            case 2:
                otherPos = (-Vector3.forward + -Vector3.right) * spatialDistance;
                break;
            case 3:
                otherPos = (-Vector3.forward + Vector3.right) * spatialDistance;
                break;
        }

        spatialEmitterObjects[index].transform.position = worldPos + otherPos;
    }

    [Button("Mute Toneverb", EButtonEnableMode.Playmode)]
    public bool ToggleMuteToneverb()
    {
        debugMuteToneverb = !debugMuteToneverb;
        if (debugMuteToneverb)
        {
            // Unmuting goes back through CheckToneverb, which plays the emitter again.
            toneverbEmitter.Stop();
            return true;
        }
        else
        {
            CheckToneverb();
            return false;
        }
    }

    public void EnableToneverb()
    {
        CheckToneverb();
    }

    public void DisableToneverb()
    {
        toneverbEmitter.Stop();
    }

    [Button("Mute Spatial", EButtonEnableMode.Playmode)]
    public bool ToggleMuteSpatial()
    {
        debugMuteSpatial = !debugMuteSpatial;
        if (debugMuteSpatial)
        {
            DisableSpatial();
            return true;
        }
        else
        {
            EnableSpatial();
            return false;
        }
    }

    public void EnableSpatial()
    {
        CheckSpatial();
    }

    public void DisableSpatial()
    {
        foreach (var emitter in spatialEmitters)
        {
            if (emitter != null)
            {
                emitter.Stop();
            }
        }
    }

    public void SetArea(ToneVerbArea area)
    {
        CheckPlayingState();
        // The enum value is sent as its integer.
        AudioManager.SetGlobalParameterValue(FMOD_AREAFMOD_PARAMETER, (int)area);
        currentArea = area;
    }

    public void SetInteriorDensityParameter(float value)
    {      
        AudioManager.SetGlobalParameterValue(FMOD_INTERIORDENSITY_PARAMETER, value);
    }

    public void StopEvent()
    {
        AudioManager.CleanUpSpecific(toneverbEmitter.EventInstance, true);
    }
}
