/*
 * Plays one clip through SoundManager when PlaySound is called. With isGlobal set it plays with no
 * position. Otherwise it plays at locationTransform's position when one is assigned, and at pos if
 * not.
 */
using UnityEngine;
using NaughtyAttributes;

public class EventPlaySound : MonoBehaviour
{
    private bool useTransform => locationTransform != null;

    public AudioClip clip;
    public float volume = 1f;
    public bool isGlobal;
    
    public bool isPitched;
    
    [EnableIf(nameof(isPitched))]
    public float pitch;
    [DisableIf(EConditionOperator.Or, "useTransform", "isGlobal")]
    public Vector3 pos;
    [DisableIf("isGlobal")]
    public Transform locationTransform;
    public void PlaySound()
    {
        // A zero pos counts as unset and is replaced by this object's position, which then stays
        // stored for later calls.
        if (pos == Vector3.zero)
            pos = this.transform.position;
        
        
        if(isGlobal == true)
        {
            // Pitch 1 is used unless isPitched is set.
            SoundManager.Instance.PlayAudioPitched(clip, volume, isPitched ? pitch : 1);
            return;
        }
        
        SoundManager.Instance.PlayPitchedAudioOnLocation
            (
                clip, 
                useTransform ? locationTransform.position : pos,
                volume,
                isPitched ? pitch : 1,
                500
            );
    }
}
