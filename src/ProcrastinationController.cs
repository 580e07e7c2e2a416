/*
 * Runs the procrastination party: keys O, P and L start party mode with a chorus, stop it, and
 * lower the platform. While shouldRotate is set, Update fires a squat every insanitySpeed seconds.
 * Each squat turns every listed object about y, writes insanitySpeed into AcidTrip.changePerSecond
 * and makes every procrastination squat. insanitySpeed therefore serves both as the squat interval
 * and as the AcidTrip rate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProcrastinationController : MonoBehaviour
{
    [SerializeField] private List<GameObject> rotateObject;
    public float insanitySpeed = 2f;
    private float insanitySpeedIncrease = .1f;
    private float turningSpeed = 1f;
    [SerializeField] private float rotationDegreesPerRotation = 15f;
    [SerializeField] private AcidTrip acidTrip;
    [SerializeField] private List<procrastination> procrastinationList;
    [SerializeField] private GameObject platform;
    public bool shouldRotate = false;
    private float insanityTimer = 0;
    [SerializeField] private AudioClip chorus;
    [SerializeField] private AudioClip crowdCheerSound;
    [SerializeField] private Material procrastinationMat;
    [SerializeField] private Material procrastinationMatMain;

    void Start()
    {
        // Only alpha is zeroed; the material's rgb is kept.
        procrastinationMat.color = new Color(procrastinationMat.color.r, procrastinationMat.color.g, procrastinationMat.color.b, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        insanityTimer += Time.deltaTime;
        // The timer keeps counting even while not rotating, so the first squat after party mode
        // starts can fire on the very next frame.
        if (insanityTimer > insanitySpeed && shouldRotate == true)
        {
            insanityTimer = 0;
            MakeProcrastinationSquat();
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            GoPartyMode();
            SoundManager.Instance.PlayAudio(chorus, 0.7f);
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            // shouldRotate is cleared here rather than in NoMorePartyMode, so calling that method
            // alone leaves the squats running.
            NoMorePartyMode();
            shouldRotate = false;
            Debug.Log("NoMorePartyMode();");
        }


        if (Input.GetKeyDown(KeyCode.L))
        {
            // Each press starts another coroutine, and overlapping runs add their movements
            // together.
            StartCoroutine(lowerPlatform());
        }
    }

    private void GoPartyMode()
    {
        shouldRotate = true;
        acidTrip.changeSmoothly = false;
        acidTrip.usePartymode = true;
        // Party mode switches AcidTrip to stepped changes at the squat interval.
        acidTrip.changePerSecond = insanitySpeed;
    }
    private void NoMorePartyMode()
    {
        acidTrip.changeSmoothly = true;
        acidTrip.usePartymode = false;
        acidTrip.changePerSecond = 0.1666f;
    }


    private IEnumerator lowerPlatform()
    {
        float timeLowered = 0f;
        float timeToLower = 17f;
        // Lowers the platform 105 units over 17 seconds, about 6.18 units per second or roughly
        // 0.103 per frame at 60 fps. Time is checked before each step, so the final frame can
        // carry it slightly past.
        float amountLowered = -105f;
        SoundManager.Instance.PlayAudio(crowdCheerSound, 1f);
        while (timeLowered < timeToLower)
        {
            platform.transform.position += new Vector3(0f, amountLowered / timeToLower * Time.deltaTime, 0);
            timeLowered += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(2f);
    }

    private void IncreaseInsanity()
    {
        if(acidTrip.changePerSecond >= .15f)
        {
            acidTrip.changePerSecond -= insanitySpeedIncrease;
            insanitySpeed = acidTrip.changePerSecond;
            turningSpeed -= .1f;
        }

        Debug.Log("Insanity Increased");
    }

    private void Rotate()
    {
        foreach(GameObject g in rotateObject)
        {
            // Adds a fixed 15 degrees to Euler y on each squat.
            g.transform.eulerAngles += new Vector3(0, 15f, 0);
        }
    }

    private void MakeProcrastinationSquat()
    {
        Rotate();
        // Rewritten on every squat, so AcidTrip follows insanitySpeed if it has changed since
        // party mode began.
        acidTrip.changePerSecond = insanitySpeed;
        foreach(procrastination p in procrastinationList)
        {
            p.Squat();
        }
    }
}
