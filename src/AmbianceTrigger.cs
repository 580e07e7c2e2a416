/*
 * Sends one configured ambiance action to the shared AmbianceController when a Player-tagged
 * collider enters this trigger, or when Trigger is called directly. triggerType selects the
 * action. Most actions target currentZone, while Change starts newZone instead. With triggerOnce
 * set, only the first player entry fires.
 */
using UnityEngine;

public class AmbianceTrigger : MonoBehaviour
{
    [SerializeField] private bool triggerOnce = false;
    [SerializeField] private AmbianceZone currentZone;
    
    [HideInInspector] [SerializeField] private AmbianceTriggerType triggerType;
    [HideInInspector] [SerializeField] private AmbianceZone newZone;
    [HideInInspector] [SerializeField] private Vector3 movePos;
    [HideInInspector] [SerializeField] private Transform moveTransform;
    [HideInInspector] [SerializeField] private SoundSettings settings;
    [HideInInspector] [SerializeField] private float fadeInTime = 1;
    [HideInInspector] [SerializeField] private bool fadeIn = false;

    /// <summary>
    /// Set on the first player entry and never cleared. With triggerOnce enabled, later entries
    /// return early; without triggerOnce it has no effect.
    /// </summary>
    private bool hasTriggerred = false;
    
    public void Trigger()
    {
        // Each case reads only the hidden fields it needs. For example, MoveToTransform uses
        // moveTransform and ignores movePos. A type with no matching case does nothing.
        switch (triggerType)
        {
            case AmbianceTriggerType.Start:
                AmbianceController.Instance.StartAmbiance(currentZone, false);
                break;
            case AmbianceTriggerType.Stop:
                AmbianceController.Instance.DisableAmbiance(currentZone);
                break;
            case AmbianceTriggerType.MoveToPos:
                AmbianceController.Instance.MoveAmbiancePlayer(currentZone, movePos);
                break;
            case AmbianceTriggerType.MoveToTransform:
                AmbianceController.Instance.MoveAmbiancePlayer(currentZone, moveTransform);
                break;
            case AmbianceTriggerType.Change:
                AmbianceController.Instance.StartAmbiance(newZone, true);
                break;
            case AmbianceTriggerType.Update:
                AmbianceController.Instance.UpdateAmbiancePlayerSettings(currentZone, settings);
                break;
            case AmbianceTriggerType.Reset:
                // Calls the overload without settings, unlike the Update case, which passes the
                // serialized settings.
                AmbianceController.Instance.UpdateAmbiancePlayerSettings(currentZone);
                break;
            case AmbianceTriggerType.StartRandomAmbiance:
                AmbianceController.Instance.StartRandomAmbiance(currentZone);
                break;
            case AmbianceTriggerType.StopRandomAmbiance:
                AmbianceController.Instance.StopRandomAmbiance(currentZone);
                break;
            case AmbianceTriggerType.FadeAmbiance:
                AmbianceController.Instance.FadeAmbiance(currentZone, fadeInTime, fadeIn);
                break;
        }
    }
    
    private void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged Player fire this. A direct Trigger call skips both the tag check
        // and the once-only guard.
        if (other.CompareTag("Player"))
        {
            if(triggerOnce && hasTriggerred)
            {
                return;
            }
            hasTriggerred = true;
            
            Trigger();
        }
    }
}
