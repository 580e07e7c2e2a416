/*
 * Each Interact plays the clip at this object's position, with pitch rising 0.25 per interaction,
 * so the third plays at 1.75. When the count reaches interactCap, onExplode fires once and later
 * calls are ignored. A cap of 0 or 1 explodes on the first interaction.
 */
using UnityEngine;
using UnityEngine.Events;

public class HalfLifeMicrowave : MonoBehaviour
{
    [SerializeField]
    float dotMultiplier = 1;

    [SerializeField]
    private int interactCap;

    [SerializeField]
    private AudioClip clip;

    [SerializeField]
    private UnityEvent onExplode;

    [SerializeField]
    private UnityEvent onTurnedAround;

    private int interactAmount;

    private bool hasExploded;

    public void Interact()
    {
        if(hasExploded)
        {
            return;
        }

        interactAmount++;
        SoundManager.Instance.PlayPitchedAudioOnLocation(clip, this.transform.position, 1f, 1f + (interactAmount * 0.25f));

        if(interactAmount >= interactCap)
        {
            onExplode.Invoke();

            hasExploded = true;

        }
    }
}
