/*
 * Speed trigger whose Start and OnTriggerEnter only log a deprecation warning and disable the
 * component. Disabling does not block its public methods, so Invoke still asks the player
 * controller to change move speed to playerSpeed over lerpDuration seconds. ResetTrigger clears
 * both activation flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using FMOD.Studio;
using NaughtyAttributes;

[RequireComponent(typeof(BoxCollider))]
public class PlayerMovespeedTrigger : MonoBehaviour
{
    [SerializeField] private bool ActivateOnce = false;
    private bool enterActivated;
    private bool exitActivated;

    [SerializeField] private bool hasCooldown = false;
    [ShowIf("hasCooldown")]
    [SerializeField] private float cooldown = 0;
    private bool cooldownActive;

    [SerializeField] private float playerSpeed = 4.5f;
    [SerializeField] private float lerpDuration = 1f;
    
    private void Start() 
    {
        WarningMessage();
        enabled = false;
    }

    private void WarningMessage()
    {
        Debug.LogWarning(GetType().Name + " is a deprechated speed trigger please switch it out for MovespeedTrigger");
    }

    private void OnTriggerEnter(Collider other)
    {
        WarningMessage();
        enabled = false;
    }

    public void ResetTrigger() 
    {
        enterActivated = false;
        exitActivated = false;
    }

    //cooldown feature
    IEnumerator CooldownRutine() 
    {
        cooldownActive = true;
        yield return new WaitForSeconds(cooldown);
        cooldownActive = false;
    }

    /// <summary>
    /// Can be called directly or from an event and works while the component is disabled.
    /// </summary>
    public void Invoke()
    {
        LerpMovespeed(playerSpeed, lerpDuration);
    }

    private void LerpMovespeed(float speed, float duration) 
    {
        PlayerData.instace.playerController.GraduallyChangeMovespeed(speed, duration);
    } 

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(gameObject.transform.position, "MoveSpeed");
    }
}
