/*
 * Exposes one method that forwards a sprint flag to FakeSprint._instance.
 */
using UnityEngine;

public class SprintAction : MonoBehaviour
{
    public void SetCanSprint(bool canSprint)
    {
        FakeSprint._instance.SetCanSprint(canSprint);
    }
}
