/*
 * Lowers a gate object once every listed pressure plate reports being pushed, and plays a sound as
 * the gate starts to move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PressurePlateController : MonoBehaviour
{
    public List<ARCHIVEDPressurePlate> pressurePlates;
    [SerializeField]  AudioClip gateLowerSound;
    [SerializeField] float gateLowerVolume;

    [SerializeField] GameObject objectToLower;
    [SerializeField] float distanceToLower;
    [SerializeField] float timeToLower;

    bool hasPlayed = false;

    /// <summary>
    /// Stops at the first plate that is not pushed; an empty list counts as all pushed.
    /// </summary>
    public void CheckAllPlates()
    {
        for (int i = 0; i < pressurePlates.Count; i++)
        {
            if (pressurePlates[i].isPushed == false)
                return;
        }
        AllPushed();
    }

    private void AllPushed()
    {
        Debug.Log("ALL PUSHED");

        if (!hasPlayed)
        {
            StartCoroutine(LowerGate());
        }

    }

    /// <summary>
    /// hasPlayed is set before the first yield, so later calls never start a second descent. The
    /// object moves down distanceToLower over timeToLower seconds; for example, 4 units over 2
    /// seconds moves at 2 units per second.
    /// </summary>
    IEnumerator LowerGate()
    {
        hasPlayed = true;

        float timeLowered = 0;

        SoundManager.Instance.PlayAudioOnLocation(gateLowerSound, transform.position, gateLowerVolume, 500f, 1f, AudioRolloffMode.Logarithmic);

        while (timeLowered < timeToLower)
        {
            objectToLower.transform.position -= new Vector3(0, (distanceToLower / timeToLower) * Time.deltaTime, 0f);

            timeLowered += Time.deltaTime;

            yield return null;
        }
    }
}
