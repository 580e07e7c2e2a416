using UnityEngine;

/// <summary>
/// One eye of the eye puzzle. EyeTentacleController counts the eyes whose currentState is Closed.
/// </summary>
public class Eye : MonoBehaviour
{
    public enum EyeState
    {
        Open,
        Closed
    }

    public EyeState currentState;
}
