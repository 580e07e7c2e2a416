/*
 * Holds state for one insect with cached references: the object and its transform, a start
 * position, a velocity that starts at zero, and an FMOD emitter with its event instance.
 */
using FMOD.Studio;
using FMOD;
using UnityEngine;
using FMODUnity;
using UnityEngine.Events;

[System.Serializable]
public struct InsectData
{
    public GameObject insectObject;
    public Transform transform;
    public Vector3 startPos;
    public Vector3 velocity;

    public StudioEventEmitter emitter;
    // store the event instance for direct control
    public EventInstance eventInstance;

    public InsectData(GameObject insectObject, Vector3 startPos, StudioEventEmitter studioEmitter)
    {
        this.insectObject = insectObject;
        // insectObject must not be null, since its transform is read here.
        this.transform = insectObject.transform;
        this.startPos = startPos;
        this.velocity = Vector3.zero;
        this.emitter = studioEmitter;
        // With no emitter, a default-constructed EventInstance is stored.
        this.eventInstance = studioEmitter?.EventInstance ?? new EventInstance();
    }
}
