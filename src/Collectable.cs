/*
 * A pickup that, when interacted with, plays a sound, records its key through
 * CollectableController, fires onInteract and destroys itself. At Start it removes itself if its
 * key is already recorded and removal is enabled. Otherwise it starts an optional looping sound at
 * its position, which it stops again when collected.
 */
using UnityEngine;
using UnityEngine.Events;

public class Collectable : Interactable
{
    public UnityEvent onInteract;
    [SerializeField]
    private string keyString;
    [SerializeField]
    private AudioClip collectSound;
    [SerializeField]
    private AudioClip collectableLoopingSound;

    private void Start()
    {
        if (CollectableController.Instance.HasCollectable(keyString) && CollectableController.Instance.deletePickedupCollectables)
        {
            Destroy(gameObject);
            // Returning here keeps an already-collected pickup from starting its looping sound.
            return;
        }

        if (collectableLoopingSound != null)
        {
            SoundManager.Instance.PlayLoopingAudioOnLocation(collectableLoopingSound, gameObject.transform.position, 1, 5, 0.2f);
        }
    }

    public override void Interact()
    {
        base.Interact();
        SoundManager.Instance.PlayAudioOnLocation(collectSound, gameObject.transform.position, 1, 500, 1);
        // The key is recorded before onInteract fires, so listeners already see HasCollectable as
        // true for this key.
        CollectableController.Instance.CollectCollectable(keyString);
        onInteract.Invoke();

        if(collectableLoopingSound != null)
        {
            SoundManager.Instance.RemoveLoopingSound(collectableLoopingSound);
        }
        Destroy(gameObject);
    }
}
