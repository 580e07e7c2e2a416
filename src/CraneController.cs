using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton; the crane buttons reach it through Instance.
/// </summary>
public class CraneController : MonoBehaviour
{
    // Singleton instance
    public static CraneController Instance;

    // Crane that you can move and the speed in which the crane moves
    [SerializeField] private GameObject crane;
    [SerializeField] private float moveSpeed = 5f;

    [SerializeField] public float moveDuration = 0.25f;

    // List of crane button interactables
    [SerializeField] public List<CraneButtonInteractable> craneButtonInteractables;

    /// <summary>
    /// The first instance to wake wins; a later one destroys its whole GameObject, not just this
    /// component.
    /// </summary>
    void Awake()
    {
        // Check if no other instance already exists and set current instance to this
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // An instance already exists, remove this
            Debug.LogError("A CranController already exists in the scene, removing this one");

            Destroy(gameObject);
        }
    }

    public void MoveCraneButtonInteract(Vector3 direction)
    {
        // Each press starts its own coroutine, so overlapping presses stack their movement.
        StartCoroutine(MoveCraneForDuration(direction));
    }

    private void MoveCraneHorizontalPos(Vector3 direction)
    {
        // Move the crane with the defined movement speed and multiply it with time delta to account for different FPS
        crane.transform.localPosition += moveSpeed * Time.deltaTime * direction;

        Debug.Log("moving crane with following vector3 : " + direction);
    }

    /// <summary>
    /// Moves every frame until the summed deltaTime reaches moveDuration. Distance is about
    /// moveSpeed * moveDuration, e.g. 5 * 0.25 = 1.25 local units, and the last frame can overshoot
    /// slightly.
    /// </summary>
    private IEnumerator MoveCraneForDuration(Vector3 direction)
    {
        float timer = 0f;

        while (timer < moveDuration)
        {
            timer += Time.deltaTime;

            // Move crane and wait for frame end
            MoveCraneHorizontalPos(direction);

            yield return null;
        }
        yield return null;

    }

    public void StartCooldownOnAllButtons()
    {
        foreach(CraneButtonInteractable b in craneButtonInteractables)
        {
            b.StartButtonCooldown();

        }
    }
}
