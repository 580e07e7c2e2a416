/*
 * Points the recursive respawn system at a new spawn transform and gravity, and hands it a
 * callback that invokes onRespawn.
 */
using UnityEngine;
using UnityEngine.Events;

public class UpdateRecursiveRespawnValuesAction : MonoBehaviour
{
    [SerializeField] private Vector3 newSpawnGravity = new Vector3(0,-32,0);
    
    [SerializeField] private RecursiveSpaceRespawnSystem recursiveSpaceRespawnSystem;
    [SerializeField] private Transform newSpawnPos;

    [SerializeField] private UnityEvent onRespawn;

    public void UpdateRespawnValues()
    {
        // With no spawn position, an error is logged and the respawn system is left unchanged.
        if (newSpawnPos == null)
        {
            Debug.LogError("missing references in : " + gameObject.name + name);
            return;
        }
        
        recursiveSpaceRespawnSystem.UpdateRespawnPoint(newSpawnPos);
        recursiveSpaceRespawnSystem.UpdateRespawnGravity(newSpawnGravity);
        // The lambda routes the system's area event to this object's onRespawn.
        recursiveSpaceRespawnSystem.SetNewAreaEvent(() => UniqueRespawnEvent());
    }

    public void UniqueRespawnEvent()
    {
        onRespawn.Invoke();
    }
}
