/*
 * Runs an animated lift between bottom and top, one trip per trigger. Each trip checks a box for
 * PushableObjects, plays a matching sound and fires a matching animator trigger. It then waits the
 * length of the clip before the lift's position flips.
 */
using System.Collections;
using UnityEngine;

public class LiftController : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private Bounds blockCheckArea;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip movingSound;
    [SerializeField] private AudioClip movingSoundBlocked;

    /// <summary>
    /// Cleared for the whole trip, so triggers that arrive mid-trip are dropped.
    /// </summary>
    private bool canTrigger = true;
    private bool isAtTop;
    private bool wasBlocked;

    public void TriggerElevator()
    {
        if (!canTrigger) return;

        canTrigger = false;
        StartCoroutine(ElevatorLogic());
    }

    bool CheckIfBlocked()
    {
        // LookRotation(forward, up) is the identity, so the box stays aligned to the world axes.
        // Extents are half the Bounds size.
        Collider[] cols = Physics.OverlapBox(transform.position + blockCheckArea.center, blockCheckArea.extents, Quaternion.LookRotation(Vector3.forward, Vector3.up));

        foreach (Collider col in cols)
        {
            if (col.GetComponent<PushableObject>())
            {
                wasBlocked = true;
                return true;
            }
        }

        return false;
    }

    IEnumerator ElevatorLogic()
    {
        bool isBlocked = CheckIfBlocked();

        audioSource.clip = isBlocked ? movingSoundBlocked : movingSound;
        audioSource.Play();

        // If the chosen clip is null, the wait falls back to 2 seconds.
        float audiolength = audioSource?.clip?.length ?? 2f;

        // Going down uses the blocked state right now. Going up uses wasBlocked, which stays true
        // from a blocked descent even if the box is clear again. For example: blocked at the top
        // gives DownBlocked, and the next trigger at the bottom gives UpBlocked.
        anim.SetTrigger(isAtTop ? (isBlocked ? "DownBlocked" : "Down") : (wasBlocked ? "UpBlocked" : "Up"));
        yield return new WaitForSeconds(audiolength);
        isAtTop = !isAtTop;

        // Reaching the top clears wasBlocked. Reaching the bottom keeps it for the next ascent.
        wasBlocked = isAtTop ? false : wasBlocked;

        canTrigger = true;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        // This uses the same identity rotation and box as the overlap check, so the gizmo shows
        // the area that is tested.
        Gizmos.matrix = Matrix4x4.Rotate(Quaternion.LookRotation(Vector3.forward, Vector3.up));
        Gizmos.DrawWireCube(transform.position + blockCheckArea.center, blockCheckArea.size);
    }
}
