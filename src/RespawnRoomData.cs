/*
 * Holds the references a respawn room variation exposes: the player spawn point, its portal and
 * its radio emitter.
 */
using DG.Tweening;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

public class RespawnRoomData : MonoBehaviour
{
    [InfoBox("Make sure this script is located on the top parent of the respawn room variation prefab")]
    public Transform playerSpawnPos;
    public Portal portal;

    public StudioEventEmitter radioEmitter;
}
