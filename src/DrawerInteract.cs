/*
 * Slides a drawer along its local x axis whenever the player interacts or OpenDrawer is called.
 * Each toggle flips isOpen and starts a coroutine that plays the matching sound and lerps the
 * drawer over secondsToOpen. CanInteract stays false until the coroutine finishes. The offsets are
 * added to the current local position rather than assigned, so closing returns the drawer to where
 * it began only if innerMostPos cancels outMostPos.
 */
using System.Collections;
using UnityEngine;

public class DrawerInteract : Interactable
{
    [SerializeField] private GameObject drawerParentObject;
    [SerializeField] private bool isOpen;
    [SerializeField] private float outMostPos;
    [SerializeField] private float innerMostPos;
    [SerializeField] private float secondsToOpen = 1.0f;
    [SerializeField] private AudioClip drawerOpenSound;
    [SerializeField] private AudioClip drawerCloseSound;
    
    private void Start()
    {
        if (drawerParentObject == null)
        {
            // Without an assigned parent, the component moves its own object.
            drawerParentObject = gameObject;
        }

        if (isOpen)
        {
            // A drawer marked open in the inspector starts already shifted by outMostPos.
            drawerParentObject.transform.localPosition += new Vector3(outMostPos, 0, 0);
        }
    }

    public override void Interact()
    {
        base.Interact();
        isOpen = !isOpen;
        StartCoroutine(OpenScreenDoors());
    }

    public void OpenDrawer()
    {
        // Does the same toggle as Interact but skips the base call.
        isOpen = !isOpen;
        StartCoroutine(OpenScreenDoors());
    }

    private IEnumerator OpenScreenDoors()
    {
        AudioClip usedClip = null;

        CanInteract = false;
        float distanceToTravel = 0;
        if (!isOpen)
        {
            usedClip = drawerCloseSound;
            distanceToTravel = innerMostPos;
        }

        if (isOpen)
        {
            usedClip = drawerOpenSound;
            distanceToTravel = outMostPos;
        }

        Vector3 initialPosition = drawerParentObject.transform.localPosition;
        // The target is relative: local x 0.2 with outMostPos 0.3 gives 0.5.
        Vector3 targetPosition = initialPosition + new Vector3(distanceToTravel, 0f, 0f);
        float elapsedTime = 0.0f;

        if (usedClip != null)
        {
            SoundManager.Instance.PlayRandomPitchedAudioOnLocation(usedClip, transform.position, 1, 0.85f, 1.15f, 500, 1);
        }
        while (elapsedTime < secondsToOpen)
        {
            elapsedTime += Time.deltaTime;
            // The clamp stops the last frame from overshooting once elapsedTime passes
            // secondsToOpen.
            float progress = Mathf.Clamp01(elapsedTime / secondsToOpen);
            drawerParentObject.transform.localPosition = Vector3.Lerp(initialPosition, targetPosition, progress);

            yield return null;
        }

        // This also handles a secondsToOpen of zero or less, where the loop body never runs.
        drawerParentObject.transform.localPosition = targetPosition;

        CanInteract = true;
        yield return null;
    }
}
