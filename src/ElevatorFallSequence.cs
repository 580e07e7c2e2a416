/*
 * Drives an elevator scripted to break and fall. GoUp or GoDown starts one sequence: the door
 * swings to 360°, the lift moves distanceBeforeFall up or down, then after shakes and a pause it
 * free-falls to lightflashSequenceDistance below its start. A flickering-light sequence follows
 * and the player is finally dropped with strong gravity. The coroutine sets the isGoingUp,
 * isGoingDown and isFalling flags and waits for them to clear, while FixedUpdate performs the
 * movement they select on the dummy object taken from GenericPhysicsMover.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Splines;

public class ElevatorFallSequence : MonoBehaviour
{
    [SerializeField] private float distanceBeforeFall = 10;

    [SerializeField] private float liftspeed = 0.7f;
    [SerializeField] private float lightflashSequenceDistance = -30;

    [SerializeField] private float maxFallSpeed = 20f;

    [SerializeField] private GameObject fakeFallPlane;
    [SerializeField] private Animator lightFlash;

    //reference to the door
    [SerializeField] private Transform door;


    private Vector3 initialPos;
    private bool isGoingUp;
    private bool isGoingDown;
    private bool isFalling;
    private float fallSpeed;
    private SplineContainer spline;

    private GameObject dummyObject;



    private void Start()
    {
        dummyObject = GetComponent<GenericPhysicsMover>().dummyObject;
        // All heights below are measured from this start position.
        initialPos = dummyObject.transform.position;
    }

    private void FixedUpdate()
    {
        // The flags are checked in order, so at most one movement runs per physics step.
        if (isGoingUp)
        {
            HandleLiftUp();
        }
        else if (isGoingDown)
        {
            HandleLiftDown();
        }
        else if (isFalling)
        {
            PlayerData.instace.playerController.ForceUnground();
            PlayerData.instace.playerController.AddVelocity(new Vector3(0, .5f, 0));
            HandleFall();
        }
    }

    public void GoUp()
    {
        StartCoroutine(StartLiftUpSequence(true));

    }

    public void GoDown()
    {

        StartCoroutine(StartLiftUpSequence(false));
    }

    IEnumerator StartLiftUpSequence(bool up)
    {
        float originalDoorRotation = door.rotation.eulerAngles.y;
        float doorTime = 0;
        while (doorTime < 1)
        {
            door.rotation = Quaternion.Euler(0, Mathf.Lerp(originalDoorRotation, 360, doorTime), 0);

            // doorTime gains 0.3 per second, so the swing takes about 3.3 seconds, lerping from
            // the starting yaw, e.g. 270°, to 360°.
            doorTime += Time.deltaTime * .3f;
            yield return null;
        }

        ScreenShake.Instance.Shake(0.5f, 0.1f, ScreenShake.ShakeCurveType.ShakeCurve);
        yield return new WaitForSeconds(0.5f);
        isGoingUp = up;
        isGoingDown = !up;

        // Resumes when HandleLiftUp or HandleLiftDown clears its flag; at the defaults the 10-unit
        // move at 0.7 units/s takes about 14.3 s.
        yield return new WaitUntil(() => isGoingUp == false && isGoingDown == false);
        ScreenShake.Instance.Shake(0.5f, 2, ScreenShake.ShakeCurveType.ShakeCurve);


        yield return new WaitForSeconds(3);
        ScreenShake.Instance.Shake(5f, 0.5f, ScreenShake.ShakeCurveType.ShakeCurve);

        fallSpeed = 0;
        isFalling = true;
        PlayerData.instace.playerController.ForceUnground();
        yield return new WaitUntil(() => isFalling == false);



        PlayerData.instace.playerController.ResetVelocity();
        PlayerData.instace.playerController.Gravity = Vector3.zero;

        fakeFallPlane.SetActive(true);
        float lightTime = 1;
        // lightTime shrinks by 5% per flash until it is at most 0.05: 59 flashes over about 18
        // seconds, with animator speed rising from about 6 to about 25.6.
        while (lightTime > 0.05f)
        {
            lightTime *= .95f;
            lightFlash.SetTrigger("light");
            lightFlash.speed = 1 / lightTime + 5;
            yield return new WaitForSeconds(lightTime);

        }

        yield return new WaitForSeconds(5);

        // Gravity, zeroed during the flashes, is set to -30 on y and a 500-unit downward velocity
        // is added to end the sequence.
        PlayerData.instace.playerController.Gravity = new Vector3(0, -30f, 0);
        PlayerData.instace.playerController.AddVelocity(new Vector3(0, -500f, 0));
        ScreenShake.Instance.Shake(0.5f, 2, ScreenShake.ShakeCurveType.ShakeCurve);

    }

    private void HandleLiftUp()
    {
        if (dummyObject.transform.position.y < distanceBeforeFall + initialPos.y)
        {
            dummyObject.transform.position += new Vector3(0, liftspeed * Time.fixedDeltaTime, 0);
        }
        else
        {
            isGoingUp = false;
        }

    }
    private void HandleLiftDown()
    {
        if (dummyObject.transform.position.y > -distanceBeforeFall + initialPos.y)
        {
            dummyObject.transform.position -= new Vector3(0, liftspeed * Time.fixedDeltaTime, 0);
        }
        else
        {
            isGoingDown = false;
        }
    }

    private void HandleFall()
    {
        if (dummyObject.transform.position.y > lightflashSequenceDistance + initialPos.y)
        {
            // fallSpeed accumulates scene gravity and is clamped at -maxFallSpeed; with gravity of
            // -9.81 it reaches -20 after about 2 seconds. From the top of the lift the drop spans
            // 40 units.
            fallSpeed += Physics.gravity.y * Time.fixedDeltaTime;
            fallSpeed = Mathf.Max(fallSpeed, -maxFallSpeed);
            dummyObject.transform.position += new Vector3(0, fallSpeed * Time.fixedDeltaTime, 0);
        }
        else
        {
            isFalling = false;
        }
    }
}
