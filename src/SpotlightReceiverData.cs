/*
 * Caches a receiver's object, its transform and its ISpotlightReciever, along with a wasInLight
 * flag.
 */
using UnityEngine;

/// <summary>
/// data strucuture for spotlight receivers cached data
/// </summary>
[System.Serializable]
public struct SpotlightReceiverData
{
    public GameObject receiverObject;
    public Transform transform;
    public ISpotlightReciever receiver;
    public bool wasInLight;

    /// <summary>
    /// receiverObject must not be null, since its transform is read here; wasInLight starts false.
    /// </summary>
    public SpotlightReceiverData(GameObject receiverObject, ISpotlightReciever receiver)
    {
        this.receiverObject = receiverObject;
        this.transform = receiverObject.transform;
        this.receiver = receiver;
        this.wasInLight = false;
    }
}
