/*
 * Toggles whether a heart is placed in this holder. Each toggle plays the matching sound if one is
 * assigned and raises the matching event. It also shows or hides the heart model and sets whether
 * the gravity puzzle may flip.
 */
using UnityEngine;
using UnityEngine.Events;

public class HeartHolder : MonoBehaviour
{
    [SerializeField] private GravityPuzzleController gravityPuzzleController;

    public UnityEvent onPlaceingHeart;
    public UnityEvent onRetrievingHeart;

    [SerializeField] AudioClip placeHeartSound;

    [SerializeField] AudioClip retrieveHeartSound;

    [SerializeField] GameObject heartAsset;

    bool hasPlacedHeart;

    private void Start()
    {
        if (heartAsset != null)
        {
            heartAsset.SetActive(false);
        }
    }

    public void ToggleHoldingHeart()
    {
        // Starts unplaced, so the first call places the heart and the next one retrieves it.
        hasPlacedHeart = !hasPlacedHeart;

        if (hasPlacedHeart)
        {
            OnPlaceHeart();
        }
        else
        {
            OnRetrieveHeart();
        }

        if (heartAsset != null)
        {
            heartAsset.SetActive(hasPlacedHeart);
        }
        // Flipping is allowed only while no heart is placed; this reference must be assigned,
        // because it is not null-checked.
        gravityPuzzleController.canFlip = !hasPlacedHeart;
    }

    private void OnPlaceHeart()
    {
        if (placeHeartSound != null)
        {
            SoundManager.Instance.PlayAudioOnLocation(placeHeartSound, transform.position);
        }

        onPlaceingHeart.Invoke();
    }

    private void OnRetrieveHeart()
    {
        if (retrieveHeartSound != null)
        {
            SoundManager.Instance.PlayAudioOnLocation(retrieveHeartSound, transform.position);
        }

        onRetrievingHeart.Invoke();
    }
}
