/*
 * Shows the axe viewmodel while the player is inside at least one of these trigger spheres and
 * facing toward its center. Each instance adds a sphere trigger in Start. Entering it with the
 * Player tag adds the instance to a shared static list, and Update then rechecks the camera's
 * facing. Any change runs UpdateAxeState, which scans the list and changes the viewmodel only when
 * the combined result flips.
 */
using System.Collections.Generic;
using UnityEngine;

public class AxeEquipTrigger : MonoBehaviour
{
    private SphereCollider sphereCollider;

    [SerializeField] private float radius = 3f;
    [SerializeField] private float minDotProduct = 0.3f;

    private float dotProduct;
    private bool isinTrigger;

    private bool dotProductPasses;

    // Static list and variable to track active triggers
    private static List<AxeEquipTrigger> activeTriggers = new List<AxeEquipTrigger>();
    /// <summary>
    /// Shared by all instances; it records the last state sent to the viewmodel controller, so
    /// repeated scans cause no duplicate requests.
    /// </summary>
    private static bool axeEnabled = false;

    void Start()
    {
        sphereCollider = gameObject.AddComponent<SphereCollider>();
        sphereCollider.radius = radius;
        sphereCollider.isTrigger = true;
    }

    private void OnDestroy()
    {
        // Remove returns true only for a registered trigger, so an unused one skips the rescan.
        if (activeTriggers.Remove(this))
        {
            UpdateAxeState();
        }
    }

    private void OnDisable()
    {
        if (activeTriggers.Remove(this))
        {
            UpdateAxeState();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    void Update()
    {
        if (!isinTrigger)
        {
            return;
        }

        // The dot of the camera's forward vector with the unit direction to the center is the
        // cosine of the angle between them. A threshold of 0.3 means within about 72.5 degrees.
        dotProduct = Vector3.Dot(PlayerData.instace.playerCameraTransform.forward, (transform.position - PlayerData.instace.playerCameraTransform.position).normalized);

        bool previousPassState = dotProductPasses;
        dotProductPasses = dotProduct > minDotProduct;

        if (dotProductPasses != previousPassState)
        {
            UpdateAxeState();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The isinTrigger guard stops a repeated Enter from adding a second list entry.
        if (other.gameObject.CompareTag("Player") && !isinTrigger)
        {
            isinTrigger = true;
            activeTriggers.Add(this);
            UpdateAxeState();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isinTrigger = false;
            // Resetting here means the next entry starts as failing, so the first qualifying look
            // counts as a change in Update.
            dotProductPasses = false;

            activeTriggers.Remove(this);
            UpdateAxeState();
        }
    }

    // Update axe state based on active triggers
    private static void UpdateAxeState()
    {
        bool shouldEnable = false;

        foreach (var trigger in activeTriggers)
        {
            // Entries whose objects were destroyed compare equal to null and are skipped.
            if (trigger != null && trigger.dotProductPasses)
            {
                shouldEnable = true;
                break;
            }
        }

        if (shouldEnable != axeEnabled)
        {
            axeEnabled = shouldEnable;
            SetAxe(axeEnabled);
        }
    }

    private static void SetAxe(bool enable)
    {
        int axe = ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe);
        if (enable) GrabsiumViewmodelController.Instance.AddViewmodelToQueue(axe, HandType.Right);
        else GrabsiumViewmodelController.Instance.RemoveViewmodelFromQueue(axe, true);
    }
}
