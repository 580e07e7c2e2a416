/*
 * Scene-wide singleton that attaches or detaches a TiltingSystem component on one configured
 * GameObject. Adding is skipped with a warning when one is already present, so the object never
 * gets two. Removing destroys only the component and then resets the object's local rotation.
 */
using UnityEngine;

public class AddTiltingSystemController : MonoBehaviour
{
    [SerializeField] private GameObject gameObjectToAddTiltingSystemTo;
    
    public static AddTiltingSystemController instance;
    
    /// <summary>
    /// The first instance wins; a later one logs an error and destroys its GameObject.
    /// </summary>
    private void Awake()
    {
        if(instance == null) instance = this;
        else
        {
            Debug.LogError("MORE THAN ONE AddTiltingSystemController IN THE SCENE, DESTROYING THIS ONE : " + gameObject.name, this);
            Destroy(gameObject);
        }
    }
    
    
    public void ActionAddTiltingSystem()
    {
        // A missing target only logs an error; nothing is added.
        if (gameObjectToAddTiltingSystemTo == null)
        {
            Debug.LogError("GameObject to add tilting system to is null!", this);
            return;
        }
        
        // Check if TiltingSystem component already exists
        if (gameObjectToAddTiltingSystemTo.GetComponent<TiltingSystem>() != null)
        {
            Debug.LogWarning("TiltingSystem already exists on " + gameObjectToAddTiltingSystemTo.name, this);
            return;
        }
        
        // Add the TiltingSystem component
        gameObjectToAddTiltingSystemTo.AddComponent<TiltingSystem>();
        
        Debug.Log("TiltingSystem added to " + gameObjectToAddTiltingSystemTo.name, this);
    }
    
    /// <summary>
    /// Destroy takes effect at the end of the frame. The local rotation is reset to identity so the
    /// object is not left at its last tilt.
    /// </summary>
    public void ActionRemoveTiltingSystem()
    {
        if (gameObjectToAddTiltingSystemTo == null)
        {
            Debug.LogError("GameObject to remove tilting system from is null!", this);
            return;
        }
        
        // Check if TiltingSystem component exists
        TiltingSystem tiltingSys = gameObjectToAddTiltingSystemTo.GetComponent<TiltingSystem>();
        if (tiltingSys == null)
        {
            Debug.LogWarning("No TiltingSystem found on " + gameObjectToAddTiltingSystemTo.name + " to remove!", this);
            return;
        }
        
        // Remove the TiltingSystem component
        Destroy(tiltingSys);
        
        // Reset rotation to identity
        gameObjectToAddTiltingSystemTo.transform.localRotation = Quaternion.identity;
        
        Debug.Log("TiltingSystem removed from " + gameObjectToAddTiltingSystemTo.name, this);
    }
}
