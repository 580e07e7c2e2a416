/*
 * Lets the player push an object one grid cell away from themselves, if
 * ChurchRoomManager.PushObject allows the move. The visible object then moves 1.2 units per cell
 * and the stored cell follows.
 */
using FMODUnity;
using UnityEngine;

public class ChurchPushObject : Interactable
{
    public ChurchRoomManager roomManager;
    [SerializeField]
    private GameObject objectToPush;
    [SerializeField]
    private AudioClip clip;
    [SerializeField]
    private float volume;

    public Vector2Int position;

    public override void Interact()
    {
        base.Interact();

        if (roomManager.PushObject(position.x, position.y, PushDirection()))
        {
            SoundManager.Instance.PlayAudioOnLocation(clip, transform.position, volume, 500, 1, AudioRolloffMode.Logarithmic);
            objectToPush.transform.position += new Vector3(PushDirection().x * 1.2f, 0, PushDirection().y * 1.2f);
            position += PushDirection();
        }
    }

    /// <summary>
    /// Picks the larger horizontal axis of the player-to-object offset, and ties go to z. An offset
    /// of (2, 0, -3) gives (0, -1). Mathf.Sign returns 1 for zero.
    /// </summary>
    Vector2Int PushDirection()
    {
        Vector3 dir = transform.position - PlayerData.instace.playerTransform.position;

        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.z))
            return new Vector2Int((int)Mathf.Sign(dir.x), 0);


        return new Vector2Int(0, (int)Mathf.Sign(dir.z));
    }
}
