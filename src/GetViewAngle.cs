/*
 * Each frame, measures the angle between the player camera's forward direction and the direction
 * to this object. It scales that angle to 0–1 against maxAngle and can invert it or remap it into
 * a range, then passes the result to onViewAngleCalculated.
 */
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

public class GetViewAngle : MonoBehaviour
{
    public bool isInverted;

    public bool remapToNumbers;

    [ShowIf(nameof(remapToNumbers))]
    public float minRemap;

    [ShowIf(nameof(remapToNumbers))]
    public float maxRemap = 1;

    public float maxAngle = 180;

    public UnityEvent<float> onViewAngleCalculated;

    private void Update()
    {
        if(PlayerData.instace?.playerCameraTransform == null)
        {
            return;
        }

        Vector3 cameraForward = PlayerData.instace.playerCameraTransform.forward;

        Vector3 targetDirection = this.transform.position - PlayerData.instace.playerCameraTransform.position;

        float angle = Vector3.Angle(cameraForward, targetDirection);

        if(isInverted)
        {
            // When inverted, looking straight at the object gives 180 and looking directly away
            // gives 0.
            angle = 180f - angle;
        }
         
        // For example, an angle of 45 with maxAngle 180 gives 0.25; with a remap from 0 to 10 the
        // output is 2.5. Angles above maxAngle clamp to 1.
        float normalized = Mathf.Clamp01(angle / maxAngle);

        float output = remapToNumbers ? Mathf.Lerp(minRemap, maxRemap, normalized) : normalized;   

        onViewAngleCalculated.Invoke(output);
    }
}
