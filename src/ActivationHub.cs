/*
 * Trigger zone that fires onActivate and turns its indicator mesh green when an
 * ActivationCube-tagged collider enters. It fires onDeactivate and turns the indicator red when
 * one leaves.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActivationHub : MonoBehaviour
{
    public UnityEvent onActivate;
    public UnityEvent onDeactivate;
    
    [SerializeField] private GameObject activityVisOjb;
    
    private bool isActive;
    private MeshRenderer activityVisMesh;

    void Start()
    {
        // Reading material gives this renderer its own material copy, so recolouring leaves other
        // objects that share the material untouched. The indicator starts red.
        activityVisMesh = activityVisOjb.GetComponent<MeshRenderer>();
        activityVisMesh.material.color = Color.red;
    }

    void Activate()
    {
        onActivate.Invoke();
        activityVisMesh.material.color = Color.green;
        isActive = true;
    }
    void Deactivate()
    {
        onDeactivate.Invoke();
        activityVisMesh.material.color = Color.red;
        isActive = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ActivationCube"))
            Activate();
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("ActivationCube"))
            Deactivate();
    }
}
