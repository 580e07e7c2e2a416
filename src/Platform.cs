/*
 * Moves objectLowered up or down by one heightDistanceChange step over 0.5 s for each request.
 * Requests are ignored while a move is running or when the local height is already past the bound.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Platform : MonoBehaviour
{
    [SerializeField] private AudioClip heightChangeSound;

    [SerializeField] private float minHeight = 0.43f;
    [SerializeField] private float maxHeight = 5.43f;
    [SerializeField] private float heightDistanceChange = 1f;
    private float timeToLower = 0.5f;
    private bool isChangingHeight;
    [SerializeField] private GameObject objectLowered;
    public void IncreaseHeight()
    {
        Debug.Log("IncreaseHeight();");
        if (!isChangingHeight)
        {
            // The bound is checked before the move, so a step can pass it: at a height of 5.0,
            // with a max of 5.43 and a step of 1, the platform ends near 6.0.
            if (objectLowered.transform.localPosition.y < maxHeight)
            {
                StartCoroutine(ChangePlatformHeigh(heightDistanceChange));
            }
        }
    }

    public void DecreaseHeight()
    {
        if(!isChangingHeight){
            if (objectLowered.transform.localPosition.y > minHeight)
            {
                StartCoroutine(ChangePlatformHeigh(-heightDistanceChange));
            }
        }
    }

    IEnumerator ChangePlatformHeigh(float distanceChanged)
    {
        isChangingHeight = true;
        float timeLowered = 0;
        PlaySound();
        while (timeLowered < timeToLower)
        {

            // Moves at distance / timeToLower units per second in world space, and the last frame
            // can overshoot slightly.
            objectLowered.transform.position += new Vector3(0, distanceChanged/timeToLower * Time.deltaTime, 0);
            timeLowered += Time.deltaTime;

            yield return null;
        }
        isChangingHeight = false;
    }

    private void PlaySound()
    {
        SoundManager.Instance.PlayAudio(heightChangeSound, 1f);
    }
}
