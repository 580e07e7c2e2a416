/*
 * After Activate, moves the princess object along the gravity shifter's spline each time that
 * shifter reports progress, keeping it half the spline ahead of the reported value; before that,
 * reports are ignored.
 */
using NaughtyAttributes;
using UnityEngine;

public class PrincessEndingController : MonoBehaviour
{
    [SerializeField] private GravityShifterFromSpline gravityShifter;
    [SerializeField] private GameObject princessObject;
    [ProgressBar(1f, EColor.Orange)]
    [SerializeField] private float princessProgress;
    private bool isActive;

    private Transform player => PlayerData.instace.playerTransform;

    void Start()
    {
        if(gravityShifter != null)
            gravityShifter.onUpdateProgress += Logic;
        else
            Debug.LogError("There is no gravity shifter on ending controller", this);
    }
    

    [Button("Activate", EButtonEnableMode.Playmode)]
    public void Activate()
    {
        isActive = true;
    }
    
    private void Logic(float progress)
    {
        if (!isActive) return;
        
        // Offset by half and wrapped: progress 0.7 gives 0.2. A negative input such as -0.7 gives
        // -0.2 under C#'s remainder, which Clamp01 raises to 0.
        princessProgress =  (progress + 0.5f ) % 1;
        princessProgress = Mathf.Clamp01(princessProgress);

        var startSplinePos = gravityShifter.GetWorldPositionAtSplineParameter(princessProgress);

        princessObject.transform.position = startSplinePos;
    }

    private void EndLogic()
    {
        
    }
}
