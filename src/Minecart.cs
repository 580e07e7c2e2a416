/*
 * Moves a cart along a graph of Rail nodes after the player interacts with it. Interact picks a
 * direction from where the player stands, reserves the neighbouring rail and sets moving. Update
 * then slides and turns the cart toward that rail. On arrival it either advances to the next rail
 * or calls StopCart. Rails are claimed through their occupied flag, so a cart never starts toward,
 * or advances onto, a rail that is already occupied. A refused push plays a sound and jitters the
 * cart with Shake.
 */
using UnityEngine;

public class Minecart : Interactable
{
    public Rail currentRail;
    public Rail nextRail;
    public float percentageToNextRail;
    public float travelSpeed;
    public bool moving;
    /// <summary>
    /// True means the cart runs toward behindRails; false means it runs toward afterRails, using
    /// each rail's currentOutputIndex.
    /// </summary>
    public bool movingDirection;
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip minecartTravelingSound;
    [SerializeField] AudioClip minecartInvalidInteractSound;
    [SerializeField] float minecartSoundVolume;

    void Update()
    {
        // An idle cart keeps its last position; after StopCart, nextRail is null.
        if (!moving)
            return;

        // Progress grows by travelSpeed per second and is clamped to 0..1, so a travelSpeed of 0.5
        // crosses one rail in two seconds.
        percentageToNextRail = Mathf.Clamp01(percentageToNextRail + travelSpeed * Time.deltaTime);
        transform.position = LerpVector3(currentRail.transform.position, nextRail.transform.position, percentageToNextRail);
        // Each rail's yaw gets curved × 90 degrees added, so a rail with curved 1 turns the cart a
        // quarter turn further. LerpAngle blends the long way never, only the shorter way round.
        // FixAllRotations then folds each axis by one 360 step toward -180..180.
        Vector3 fromAngles = currentRail.transform.eulerAngles + new Vector3(0,currentRail.curved * 90,0f);
        Vector3 toAngles = nextRail.transform.eulerAngles + new Vector3(0,nextRail.curved * 90,0f);
        transform.eulerAngles = FixAllRotations(new Vector3(Mathf.LerpAngle(fromAngles.x, toAngles.x, percentageToNextRail), Mathf.LerpAngle(fromAngles.y, toAngles.y, percentageToNextRail), Mathf.LerpAngle(fromAngles.z, toAngles.z, percentageToNextRail)));

        // Reaching 1 means the cart sits exactly on nextRail, because the clamp stops any
        // overshoot.
        if(percentageToNextRail >= 1)
        {
            //You've arrived at a new rail. either go forward or backward
            if(movingDirection)
            {
                // Travel in this direction always takes the first behind rail, unlike Interact,
                // which picks one at random. An end of track or an occupied rail ends the trip on
                // nextRail.
                if(nextRail.behindRails.Length == 0 || nextRail.behindRails[0].occupied)
                {
                    StopCart();
                    return;
                }

                // The rail being left is released, and the following rail is reserved before
                // movement resumes, so another cart cannot claim the segment being crossed.
                currentRail.occupied = false;
                nextRail.occupied = true;
                currentRail = nextRail;

                nextRail = nextRail.behindRails[0];
                nextRail.occupied = true;
                percentageToNextRail = 0f;
            }
            else
            {
                // The backward path follows the switch setting stored in currentOutputIndex, so a
                // RailSwitch flipped while the cart travels changes where it goes next.
                if(nextRail.afterRails.Length == 0 || nextRail.afterRails[nextRail.currentOutputIndex].occupied)
                {
                    StopCart();
                    return;
                }
                currentRail.occupied = false;
                Debug.Log("hello but not moving direction");
                nextRail.occupied = true;
                currentRail = nextRail;
                nextRail = nextRail.afterRails[nextRail.currentOutputIndex];
                nextRail.occupied = true;
                percentageToNextRail = 0f;
            }
        }
    }

    void StopCart()
    {
        // Parks the cart on the rail it just reached: that rail stays occupied, the rail it came
        // from is freed, and nextRail is cleared. It reads nextRail, so it is only called from
        // Update on arrival.
        moving = false;
        percentageToNextRail = 0;
        currentRail.occupied = false;
        nextRail.occupied = true;
        currentRail = nextRail;
        nextRail = null;
        StopPlayingSound();
        
    }



    /// <summary>
    /// Returns true to head toward behindRails and false to head toward afterRails. dir points from
    /// the cart to the player, so the neighbour whose direction has the lowest dot product lies
    /// most directly away from the player, where a push would send the cart. Behind rails win ties
    /// because the after loop uses a strict less-than. With no neighbours at all, the result is
    /// true.
    /// </summary>
    bool PlayerPushDirection(Vector3 dir)
    {
        // Dot products of unit vectors lie in -1..1, so any neighbour beats 99.
        float lowestAngle = 99;
        bool directionReturn = true;
        for (int i = 0; i < currentRail.behindRails.Length; i++)
        {
            var angle = Vector3.Dot((currentRail.behindRails[i].transform.position - currentRail.transform.position).normalized, dir);

            if (angle < lowestAngle)
                lowestAngle = angle;
        }

        for (int i = 0; i < currentRail.afterRails.Length; i++)
        {
            var angle = Vector3.Dot((currentRail.afterRails[i].transform.position - currentRail.transform.position).normalized, dir);

            if (angle < lowestAngle)
            {
                lowestAngle = angle;
                directionReturn = false;
            }
        }

        return directionReturn;
    }

    Vector3 LerpVector3(Vector3 inputMin, Vector3 inputMax, float t)
    {
        return new Vector3(Mathf.Lerp(inputMin.x, inputMax.x, t), Mathf.Lerp(inputMin.y, inputMax.y, t), Mathf.Lerp(inputMin.z, inputMax.z, t));
    }

    public override void Interact()
    {
        base.Interact();
        if (moving)
            return;

        movingDirection = PlayerPushDirection((PlayerData.instace.playerTransform.position - transform.position).normalized);

        //Set moving based on direction. if current direction is occupied, make your way the other direction
        if (movingDirection)
        {
            nextRail = currentRail.behindRails[Random.Range(0, currentRail.behindRails.Length)];
            // If the chosen rail behind is missing or taken, the code falls back to the after rail
            // the switch selects and reverses direction. When afterRails is empty, nextRail stays
            // the taken rail and the check below refuses the push.
            if (nextRail == null || (nextRail.occupied && currentRail.afterRails != null))
            {
                if (currentRail.afterRails.Length != 0)
                {
                    nextRail = currentRail.afterRails[currentRail.currentOutputIndex];
                }
                movingDirection = false;
            }
        }
        else
        {
            nextRail = currentRail.afterRails[currentRail.currentOutputIndex];
            if (nextRail == null || (nextRail.occupied && currentRail.behindRails != null))
            {
                if (currentRail.behindRails.Length != 0)
                {
                    nextRail = currentRail.behindRails[Random.Range(0, currentRail.behindRails.Length)];
                }
                movingDirection = true;
            }
        }

        // Reserving nextRail here is what Update relies on to keep other carts off the segment
        // being crossed.
        if(nextRail != null && !nextRail.occupied)
        {
            nextRail.occupied = true;
            StartPlayingSound();
            moving = true;
        }
        else
            InteractFail();
    }

    void InteractFail()
    {
        SoundManager.Instance.PlayRandomPitchedAudioOnLocation(minecartInvalidInteractSound, transform.position, 1f, 0.9f, 1.1f, 500f, 1f, AudioRolloffMode.Logarithmic);
        StartCoroutine(Shake());
    }

    public float shakeDuration = 0.5f; // How long the shake lasts
    public float shakeMagnitude = 0.1f; // How much the object shakes

    private Vector3 originalPosition;

    /// <summary>
    /// Jitters x and y by up to shakeMagnitude each frame for shakeDuration seconds, leaving z
    /// alone, then returns the cart to where it began.
    /// </summary>
    private System.Collections.IEnumerator Shake()
    {
        originalPosition = transform.position;
        float elapsed = 0f;

        while (elapsed < shakeDuration)
        {
            // Generate random offset
            float x = originalPosition.x + Random.Range(-1f, 1f) * shakeMagnitude;
            float y = originalPosition.y + Random.Range(-1f, 1f) * shakeMagnitude;

            // Apply the shake effect
            transform.position = new Vector3(x, y, originalPosition.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        // Reset position
        transform.position = originalPosition;
    }

    /// <summary>
    /// Sound is switched on by activating the audio source's object rather than by calling Play.
    /// </summary>
    void StartPlayingSound()
    {
        audioSource.gameObject.SetActive(true);
    }

    void StopPlayingSound()
    {
        audioSource.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reduces an angle modulo 360 and maps it into -180..180; for example, 270 becomes -90 and 90
    /// stays 90.
    /// </summary>
    float UnsignedToSinged(float input)
    {
        input %= 360;
        if (input >= 0 && input < 180)
            return input;
        else
            return input - 360;
    }
    /// <summary>
    /// Values in 0..180 stay as they are and anything else gets 360 added, so -90 becomes 270.
    /// </summary>
    float SignedToUnsigned(float input)
    {
        if (input >= 0 && input < 180)
            return input;
        else
            return input + 360;
    }

    /// <summary>
    /// Folds by a single 360 step only, so 190 becomes -170 but 600 becomes 240.
    /// </summary>
    float FixRotations(float input)
    {
        if (input < -180)
            return input + 360;
        if (input > 180)
            return input - 360;
        return input;
    }

    Vector3 FixAllRotations(Vector3 input)
    {
        return new Vector3(FixRotations(input.x), FixRotations(input.y), FixRotations(input.z));
    }
}
