/*
 * Polls the static fire-hand flag every frame and raises the enabled or disabled event once per
 * change, using hasSetActive to remember the last state it reported.
 */
using UnityEngine;
using UnityEngine.Events;

public class FireHandEvent : MonoBehaviour
{
    public UnityEvent onFireHandEnabled = new UnityEvent();
    public UnityEvent onFireHandDisable = new UnityEvent();

    bool fireHandActive => FireHandViewmodel.fireHandActive;

    bool hasSetActive;
    private void Update()
    {
        if (hasSetActive && !fireHandActive)
        {
            onFireHandDisable?.Invoke_Safe();
            hasSetActive = false;
        }
        else if (!hasSetActive && fireHandActive)
        {
            onFireHandEnabled?.Invoke_Safe();
            hasSetActive = true;
        }
    }
}
