/*
 * A lever that slides an object between two points and runs an event each time it is pulled.
 * Interact flips state, plays the lever click and a start sound, and parents a looping move sound
 * to the object so the sound travels with it. It then runs the lever animation and the move side
 * by side. MoveObject ends the loop and plays a stop sound on arrival, and pulls are ignored while
 * either coroutine runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class UndergroundMoveTorch : Interactable
{
    [SerializeField] GameObject objectToMove;
    [SerializeField] Transform firstPos;
    [SerializeField] Transform secondPos;
    [SerializeField] float travelTime;
    [SerializeField]  AudioClip switchInteractSound;

    [SerializeField] GameObject leverObject;
    [SerializeField] float animateTime;
    [SerializeField] float rotationConstant = -1;
    [SerializeField] float rotationDistance = 2;

    /// <summary>
    /// True sends the object toward secondPos; false sends it back toward firstPos.
    /// </summary>
    [SerializeField] bool state;

    [SerializeField] UnityEvent onInteract;

    [SerializeField] AudioClip StartMoving;
    [SerializeField] AudioClip Moving;
    [SerializeField] AudioClip EndMoving;

    GameObject audioLoop;
    bool animating = false;
    bool traveling = false;
    public override void Interact()
    {
        base.Interact();
        // Checking both flags keeps audioLoop from being replaced while an earlier loop is still
        // playing and still needs removing.
        if (animating || traveling)
            return;

        state = !state;
        SoundManager.Instance.PlayAudioOnLocation(switchInteractSound, transform.position, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);
        SoundManager.Instance.PlayAudioOnLocation(StartMoving, objectToMove.transform.position, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);

        audioLoop = SoundManager.Instance.PlayLoopingAudioOnLocation(Moving, objectToMove.transform.position, 1f, 500f, 1f);

        audioLoop.transform.parent = objectToMove.transform;

        StartCoroutine(AnimateLever(state ? -1f : 1f));
        StartCoroutine(MoveObject(state));
        onInteract.Invoke();
    }

    IEnumerator MoveObject(bool state)
    {
        float timeMoved = 0;

        traveling = true;
        while (timeMoved < travelTime)
        {
            timeMoved += Time.deltaTime;

            float percentageMoved = timeMoved / travelTime;

            // Mathf.Lerp clamps t, so on the last frame, where percentageMoved can exceed 1, the
            // object still lands exactly on the end point.
            objectToMove.transform.position = LerpVector3(firstPos.position, secondPos.position, state ? percentageMoved : 1f - percentageMoved);
            yield return null;
        }
        traveling = false;
        SoundManager.Instance.PlayAudioOnLocation(EndMoving, objectToMove.transform.position, 1f, 500f, 1f, AudioRolloffMode.Logarithmic);
        SoundManager.Instance.RemoveLoopingSound(audioLoop);
    }


    /// <summary>
    /// The lever's forward is built from this object's own right and up axes as up plus right ×
    /// (rotationConstant + rotationDistance × p). With the defaults -1 and 2, it leans from up-left
    /// at p 0 to up-right at p 1. targetState -1 moves that way and +1 the reverse, and the final
    /// assignments snap the lever to the exact end.
    /// </summary>
    private IEnumerator AnimateLever(float targetState)
    {
        float timeAnimating = 0;

        animating = true;

        while (timeAnimating < animateTime)
        {
            timeAnimating += Time.deltaTime;

            float percentageDone = timeAnimating / animateTime;

            if (targetState < 0)
            {
                leverObject.transform.forward = transform.right * rotationConstant
                + transform.up + rotationDistance * transform.right * percentageDone;
            }
            else
            {
                leverObject.transform.forward = transform.right * rotationConstant
                + transform.up + rotationDistance * transform.right * (1f - percentageDone);
            }

            yield return null;
        }

        if (targetState < 0)
        {
            leverObject.transform.forward = transform.right * rotationConstant
                 + transform.up + rotationDistance * transform.right * 1f;
        }
        else
        {
            leverObject.transform.forward = transform.right * rotationConstant
                 + transform.up + rotationDistance * transform.right * 0f;
        }

        animating = false;
    }

    Vector3 LerpVector3(Vector3 inputMin, Vector3 inputMax, float t)
    {
        return new Vector3(Mathf.Lerp(inputMin.x, inputMax.x, t), Mathf.Lerp(inputMin.y, inputMax.y, t), Mathf.Lerp(inputMin.z, inputMax.z, t));
    }
}
