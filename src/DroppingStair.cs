/*
 * Lowers a stair object on world y by a multiple of stepChangeAmountUsed over timeToDescend
 * seconds. At the end it plays a landing sound whose pitch drops by 0.05 after each completed
 * descent.
 */
using System.Collections;
using UnityEngine;

public class DroppingStair : MonoBehaviour
{
    [SerializeField] public float stepChangeAmount = -0.4f;

    [SerializeField] public float stepChangeAmountUsed;
    [SerializeField] public float timeToDescend = 5.0f;
    [SerializeField] private AudioClip bottomOutSound;

    private float pitch = 1f;
    
    public void TakeAStepDown(int amountOfSteps)
    {
        // With stepChangeAmountUsed -0.4 and 3 steps, the stair moves by -1.2.
        float totalStepChange = stepChangeAmountUsed * amountOfSteps;
        StartCoroutine(MoveStepDown(totalStepChange));
    }

    private IEnumerator MoveStepDown(float totalStepChange)
    {
        // Overlapping calls each start their own coroutine from the position at that moment.
        Vector3 initialPosition = transform.position;
        Vector3 targetPosition = initialPosition + new Vector3(0f, totalStepChange, 0f);
        float elapsedTime = 0.0f;

        while (elapsedTime < timeToDescend)
        {
            elapsedTime += Time.deltaTime;
            float progress = Mathf.Clamp01(elapsedTime / timeToDescend);
            transform.position = Vector3.Lerp(initialPosition, targetPosition, progress);
            yield return null;
        }

        SoundManager.Instance.PlayPitchedAudioOnLocation(bottomOutSound, transform.position, 1, pitch, 500, 1);
        // pitch is never reset here, so each later landing sounds lower.
        pitch -= 0.05f;
        
        transform.position = targetPosition;
        yield return null;
    }
}
