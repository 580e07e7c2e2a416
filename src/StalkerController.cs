/*
 * Runs a one-shot stalker scare. Its renderers stay hidden from Start until a StalkerTrigger calls
 * Activate, which shows them and starts CheckForPlayer. Each frame, that coroutine raycasts toward
 * the player until the ray reaches the camera while the camera faces the stalker. The stalker then
 * slides to transform.position + posToMoveTo and destroys the trigger and itself on arrival.
 * Coming within minDist of the player also destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StalkerController : MonoBehaviour
{


    [Header("Pos is transform.position + posToMoveTo")]
    [SerializeField]
    private Vector3 posToMoveTo;
    [SerializeField]
    private float speed = 5;
    [SerializeField]
    private MeshRenderer[] ToggleableRenderers;

    [SerializeField]
    private float maxDist = 250;

    [SerializeField]
    private float minDist = 10;

    [Header("Clip can be null")]
    [SerializeField]
    private AudioClip scareSound;

    bool isActive;
    bool foundPlayer;
    GameObject triggerObj;

    Vector3 endPos;

    Transform playerTrans;
    Transform cameraTrans;

    /// <summary>
    /// Repeat calls are ignored while it is active. endPos is fixed from the position at
    /// activation.
    /// </summary>
    public void Activate(GameObject trigger)
    {
        if (!isActive)
        {
            triggerObj = trigger;
            endPos = transform.position + posToMoveTo;
            isActive = true;
            foreach (var item in ToggleableRenderers)
            {
                item.enabled = true;
            }
            StartCoroutine(CheckForPlayer());
        }
    }

    void Start()
    {
        foreach (var item in ToggleableRenderers)
        {
            item.enabled = false;
        }
        Invoke("Initialize",1);
    }

    /// <summary>
    /// Runs one second after Start. The per-frame checks read these transforms.
    /// </summary>
    void Initialize()
    {
        playerTrans = PlayerData.instace.playerTransform;
        cameraTrans = PlayerData.instace.playerCameraTransform;
    }

    IEnumerator CheckForPlayer()
    {
        while (isActive)
        {
            if (!foundPlayer)
                RaycastPlayer();
            else
                MoveObject();

            yield return null;

            if (Vector3.Distance(transform.position, playerTrans.position) < minDist)
                Destroy(gameObject);
        }
            
    }

    void MoveObject()
    {
        transform.position = Vector3.MoveTowards(transform.position, endPos, speed * Time.deltaTime);
        // Within 0.25 units of endPos, it stops and destroys itself and its trigger.
        if (Vector3.Distance(transform.position, endPos) < 0.25f)
        {
            isActive = false;
            foundPlayer = false;
            Destroy(triggerObj);
            Destroy(gameObject);
        }
    }

    void RaycastPlayer()
    {
        RaycastHit hit;
        // The ray hits every layer except layer 5, and it ignores triggers.
        int layerMask = (1 << 5);
        layerMask = ~layerMask;

        Vector3 dir = playerTrans.position - transform.position;

        if (Physics.Raycast(transform.position, dir, out hit, Mathf.Infinity, layerMask, QueryTriggerInteraction.Ignore))
        {
            Debug.Log(hit.transform.name);
            if (hit.transform.CompareTag("MainCamera"))
            {
                // The stalker counts as seen when it lies within about 60 degrees of the camera's
                // forward direction (dot below -0.5) and under 100 units from the player.
                // Otherwise, a player within 1 unit just removes it.
                if (Vector3.Dot((cameraTrans.position - transform.position).normalized, cameraTrans.forward) < -0.5f && Vector3.Distance(playerTrans.position, transform.position) < 100)
                {
                    foundPlayer = true;
                    if (scareSound != null)
                        SoundManager.Instance.PlayAudioOnLocation(scareSound, transform.position, 1, 500, 1, AudioRolloffMode.Logarithmic);

                }
                else
                {
                    if (Vector3.Distance(playerTrans.position, transform.position) < 1)
                    {
                        Destroy(gameObject);
                    }
                }
                    
            }
        }
        // hit.distance is 0 when nothing was hit, so the debug ray then has no length.
        Debug.DrawRay(transform.position, dir * hit.distance, Color.red);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position + posToMoveTo, Vector3.one * 0.25f);
    }

}
