/*
 * Invokes UnityEvents when an object tagged Player enters or leaves the box trigger. Entry can be
 * limited to once and throttled by a cooldown. Both checks also consult a connected trigger, so a
 * linked pair acts as one: entering either is blocked while the other is cooling down or has
 * already fired once. Exit checks only this trigger's own flag.
 */
using FMODUnity;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider))]
public class MirrorSpaceTrigger : MonoBehaviour
{
    public UnityEvent onEnterTrigger;
    public UnityEvent onExitTrigger;

    public bool ActivateOnce;
    public bool enterActivated;
    public bool exitActivated;

    public bool hasCooldown;
    [ShowIf("hasCooldown")]
    [SerializeField] float cooldown;
    public bool cooldownActive;

    [SerializeField] MirrorSpaceTrigger connectedMirror;

    private void OnTriggerEnter(Collider other)
    {
        // The cooldown check comes before the tag check, so every collider entering during a
        // cooldown is ignored.
        if (cooldownActive || (connectedMirror != null && connectedMirror.cooldownActive)) { return; }
        if (onEnterTrigger == null) { return; }

        if (other.gameObject.CompareTag("Player"))
        {
            Debug.Log("Player Entered Generic trigger: " + transform.name, this);


            if (ActivateOnce)
            {
                if (enterActivated || (connectedMirror != null && connectedMirror.enterActivated)) { return; }
                // Only this trigger's flag is set; the connected trigger sees it through its own
                // check on the linked mirror.
                enterActivated = true;

            }
            if (hasCooldown)
            {

                // Started on every accepted entry, including the first, and only when hasCooldown
                // is on.
                StartCoroutine(CooldownRutine());
            }

            onEnterTrigger.Invoke();
        }
    }

    /// <summary>
    /// Clears both once-only flags on this trigger only; the connected trigger keeps its own.
    /// </summary>
    public void ResetTrigger()
    {
        enterActivated = false;
        exitActivated = false;
    }

    /// <summary>
    /// The wait length comes from the inspector field, which is shown only when hasCooldown is on.
    /// </summary>
    private IEnumerator CooldownRutine()
    {

        cooldownActive = true;
        yield return new WaitForSeconds(cooldown);
        cooldownActive = false;
    }

    private void OnDisable()
    {
        // Disabling stops the cooldown coroutine, so its flag would otherwise never clear.
        cooldownActive = false;
    }

    private void OnTriggerExit(Collider other)
    {
        if (onExitTrigger == null) { return; }

        if (other.gameObject.CompareTag("Player"))
        {
            if (ActivateOnce)
            {
                // Exit, unlike entry, ignores the cooldown and the connected trigger.
                if (exitActivated) { return; }
                exitActivated = true;
            }

            onExitTrigger.Invoke();
        }
    }
}
