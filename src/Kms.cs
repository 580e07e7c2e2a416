using UnityEngine;

/// <summary>
/// Destroys its own object timeBeforeKill seconds after Start. 0 destroys it at the end of that
/// frame.
/// </summary>
public class Kms : MonoBehaviour
{
    [SerializeField] float timeBeforeKill = 1f;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject,timeBeforeKill);
    }
}
