/*
 * Launch first waits for the optional delay. It then adds a Rigidbody without gravity, turns off
 * the box collider and unparents the object. For launchDuration seconds it adds velocity along (0,
 * 1, 0.1), then restores the collider and gravity so the object falls.
 */
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

public class LaunchObject : MonoBehaviour
{
    private BoxCollider myBoxCollider;

    [SerializeField, BoxGroup("Launch Vars")]private bool useLaunchDelay;
    [SerializeField, BoxGroup("Launch Vars")] private float launchPower = 10f;
    [SerializeField, BoxGroup("Launch Vars")]private float launchDuration = 1f;

    [SerializeField, BoxGroup("Launch Vars")] private bool resetRotation;
    /// <summary>
    /// Shown in the inspector only when useLaunchDelay is ticked, and read only then.
    /// </summary>
    [SerializeField, BoxGroup("Launch Vars"), ShowIf("useLaunchDelay")]private float launchDelay;


    private void Start()
    {
        myBoxCollider = GetComponent<BoxCollider>();
    }
    public void Launch()
    {
        StartCoroutine(LaunchIenum());
    }

    private IEnumerator LaunchIenum()
    {
        float elapsedTime = 0f;
        if (useLaunchDelay)
        {
            yield return new WaitForSeconds(launchDelay);
        }
        if (resetRotation)
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        Rigidbody rb = gameObject.AddComponent<Rigidbody>();
        myBoxCollider.enabled = false;
        rb.isKinematic = false;
        rb.useGravity = false;
        rb.angularDrag = 0f;
        // Unparenting keeps a moving parent from carrying the launched object along.
        if (transform.parent != null)
        {
            DetachChildFromParent();
        }
        Debug.Log("Launching");
        // Each frame adds launchPower per second, so total added velocity is about launchPower ×
        // launchDuration; the defaults 10 and 1 give roughly (0, 10, 1).
        while (elapsedTime < launchDuration)
        {
            elapsedTime += Time.deltaTime;
            // Apply upward force to the Rigidbody
            rb.velocity += new Vector3(0, 1, .1f) * launchPower * Time.deltaTime;
            yield return null;
        }
        myBoxCollider.enabled = true;
        rb.useGravity = true;
        yield return null;
    }

    private void DetachChildFromParent()
    {
        transform.SetParent(null);
    }
}
