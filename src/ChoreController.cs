/*
 * Counts completed chores toward totalNumberOfChores and runs the backyard chore, where each
 * RemoveClothesFromRack call plays a pitched drop sound, activates the clothes object at the given
 * index, and completes the chore once the call count reaches the number of listed objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ChoreController : MonoBehaviour
{
    [Header("General Settings")]
    [SerializeField] private int totalNumberOfChores = 5;
    [SerializeField] private int numberOfCompletedChores;

    [Header("Backyard Chore")]
    [SerializeField] private AudioClip clothesDropSound;
    [SerializeField] private List<GameObject> disabledClothesObjectsToFallIntoRack;
    [SerializeField] private int clothesRemoved;
    [SerializeField]private int totalNumberOfClothes;

    void Start()
    {
        // Taken from the list once, so objects added later are not counted.
        totalNumberOfClothes = disabledClothesObjectsToFallIntoRack.Count;
    }

    void Update()
    {

    }

    public void RemoveClothesFromRack(int clothesIndex)
    {
        // Calls after the last piece are ignored, so the chore completes once.
        if(clothesRemoved >= totalNumberOfClothes)
        {
            return;
        }

        if (clothesDropSound != null)
        {
            float randomPitch = Random.Range(.9f, 1.1f);
            SoundManager.Instance.PlayAudioPitched(clothesDropSound, 1, randomPitch);
        }

        // The index must be in range; repeating an index still counts as another removal.
        disabledClothesObjectsToFallIntoRack[clothesIndex].SetActive(true);
        clothesRemoved++;

        if(clothesRemoved >= totalNumberOfClothes)
        {
            ChoreCompleted();
        }
    }

    public void ChoreCompleted()
    {
        numberOfCompletedChores++;
        Debug.Log("Completed a shore!");

        if (numberOfCompletedChores >= totalNumberOfChores)
        {
            Debug.Log("all chores complete (YIPPIE!)");
        }
    }
}
