/*
 * Each DelayedActivation call schedules AfterDelay after a delay drawn uniformly between minDelay
 * and maxDelay.
 */
using UnityEngine;
using UnityEngine.Events;

public class DelayedUnityEvent : MonoBehaviour
{
    [SerializeField] private float minDelay;
    [SerializeField] private float maxDelay;

    private float Delay => Mathf.Lerp(minDelay, maxDelay, Random.value);

    public void DelayedActivation() => Invoke(nameof(Activate), Delay);


    public UnityEvent AfterDelay;

    private void Activate() => AfterDelay?.Invoke();
}
