/*
 * Hides its object once the player has come within 15 units and then either looks at it and turns
 * away, or moves back out of range while not facing it. toPlayer points from the object to the
 * player, so a negative dot with the camera's forward means the camera faces the object.
 */
using UnityEngine;

public class LookAtOnce : MonoBehaviour
{
    bool lookedAt;
    Vector3 toPlayer;
    float timer;
    bool hasBeenClose;

    private void Update()
    {
        if (PlayerData.instace == null || PlayerData.instace.playerTransform == null) return;

        toPlayer = (PlayerData.instace.playerTransform.position - transform.position).normalized;

        if (Vector3.Distance(PlayerData.instace.playerTransform.position, transform.position) > 15)
        {
            if (hasBeenClose && Vector3.Dot(toPlayer, PlayerData.instace.playerCameraTransform.forward) > -0.1f)
            {
                DisableObject();
            }
            timer = 0;
            return;
        }
        else
        {
            hasBeenClose = true;
        }

        // Inside the 15-unit range the first second is skipped, and leaving the range resets the
        // timer to zero.
        if (timer < 1) 
        {
            timer += Time.deltaTime;
            return;
        }

        if (lookedAt)
        {
            // Once the object has been looked at, it is hidden when the dot rises above -0.01,
            // which happens roughly when the object leaves the forward half of the view.
            if (Vector3.Dot(toPlayer, PlayerData.instace.playerCameraTransform.forward) > -0.01f)
            {
                DisableObject();
            }
        }
        else
        {
            if (Vector3.Dot(toPlayer, PlayerData.instace.playerCameraTransform.forward) < -0.1f)
            {
                lookedAt = true;
            }
        }
    }

    void DisableObject()
    {
        lookedAt = false;
        hasBeenClose = false;
        timer = 0;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// DisableObject clears all state first, so the object comes back active and waits for the
    /// player to approach again.
    /// </summary>
    public void Reset()
    {
        DisableObject();
        gameObject.SetActive(true);
    }
}
