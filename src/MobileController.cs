/*
 * While shouldSpin is set, the mobile body spins each frame by rotation times rotationSpeed
 * degrees per second. slowDownStop winds down the audio pitch and the speed, then stops the spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MobileController : MonoBehaviour
{
    [SerializeField] GameObject mobileBody;

    [SerializeField] Vector3 rotation;

    [SerializeField] float rotationSpeed = 30f;

    AudioSource audioSource;


    void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (shouldSpin) { spinMobile();  }
    }

    public bool shouldSpin = true;

    void spinMobile()
    {
        mobileBody.transform.eulerAngles += rotation * rotationSpeed * Time.deltaTime;
    }

    public IEnumerator slowDownStop()
    {

        // From a pitch of 1, dividing by 1.05 takes 15 steps to fall below 0.5, and the speed
        // drops from 30 to 22.5. The second loop then needs 44 steps of 0.1 s.
        for (; audioSource.pitch > 0.5f;)
        {
            audioSource.pitch /= 1.05f;
            rotationSpeed = Mathf.Max(rotationSpeed - 0.5f, 0.5f);
            yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
        }
        for (; rotationSpeed > 0.5f;)
        {
            rotationSpeed -= 0.5f;
            yield return new WaitForSeconds(0.1f);
        }
        shouldSpin = false;
    }
}
