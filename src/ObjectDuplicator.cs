/*
 * Spawns a copy of each listed source object and moves each copy every frame so it follows its
 * source at an offset. The offset comes either from a pair of transforms or from a fixed vector.
 * Start only proceeds on an object with a Portal that has a pair portal, and otherwise disables
 * the component. It then adds the player's point light to the sources and instantiates the copies.
 * objectsToDuplicate, duplicatedObjects and activeCheckList share indices, so entry i of each list
 * refers to the same source. LateUpdate repositions every copy, and Enable and Disable switch all
 * copies on or off together.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectDuplicator : MonoBehaviour
{
    /// <summary>
    /// Sources to mirror; Start removes null entries, so after Start every index matches a copy.
    /// </summary>
    [SerializeField] private List<GameObject> objectsToDuplicate = new List<GameObject>();
    private List<GameObject> duplicatedObjects = new List<GameObject>();

    [Header("Use only one of these, the distances are added")]
    [Header("Used for when the objects should be separated by the distance of two objects")]
    [Header("these will automatically be assigned if there is a portal component on the same object")]
    [SerializeField] private Transform relativePositionTransform1;
    [SerializeField] private Transform relativePositionTransform2;
    [Header("Used for when the objects should be separated by a set distance")]
    [SerializeField] private Vector3 relativePosition;

    [SerializeField] private float xMultiple = 1;
    [SerializeField] private float yMultiple = 1;
    [SerializeField] private float zMultiple = 1;
    /// <summary>
    /// Holds the same source objects as objectsToDuplicate, and each copy takes its active state
    /// from the entry at its own index here.
    /// </summary>
    private List<GameObject> activeCheckList = new List<GameObject>();

    private Portal portal;

    void Start()
    {
        // A Portal is required, so without one no copies are made and LateUpdate never runs; the
        // transform pair assigned in the inspector is replaced by this object and its pair portal.
        if (TryGetComponent(out portal))
        {
            if (portal.pairPortal == null) 
            {
                enabled = false;
                return;
            } 
            relativePositionTransform1 = this.gameObject.transform;
            if (portal.pairPortal != null) 
            {
                relativePositionTransform2 = portal.pairPortal.transform;
            }
        }
        else 
        {
            enabled = false;
            return;
        }


        duplicatedObjects = new List<GameObject>();
        // The Contains check keeps the light from being copied twice when it is already in the
        // list.
        if (PlayerData.instace.playerPointLight != null && !objectsToDuplicate.Contains(PlayerData.instace.playerPointLight)) 
        {
            objectsToDuplicate.Add(PlayerData.instace.playerPointLight);
        }

        // Walking backwards lets RemoveAt drop nulls without shifting entries that are still
        // unvisited, and Insert(0) rebuilds front-to-back order; for example, sources [A, null, B]
        // become [A, B] with copies [A', B'].
        for (int i = objectsToDuplicate.Count - 1; i >= 0; i--)
        {
            if (objectsToDuplicate[i] == null) 
            {
                objectsToDuplicate.RemoveAt(i);
            }
            else 
            {
                GameObject instantiatedObject = Instantiate(objectsToDuplicate[i]);
                duplicatedObjects.Insert(0, instantiatedObject);
                activeCheckList.Insert(0, objectsToDuplicate[i]);
            }
        }
    }

    void LateUpdate()
    {
        UpdatePositions();
    }

    public void UpdatePositions() 
    {
        for (int i = 0; i < duplicatedObjects.Count; i++)
        {
            if (duplicatedObjects[i] != null) 
            {
                // A copy shows only while its source is active.
                duplicatedObjects[i].SetActive(activeCheckList[i].activeSelf);
                if (relativePositionTransform1 != null && relativePositionTransform2 != null) 
                {
                    // The source's position in portal 1's local space is negated, scaled per axis,
                    // and placed in portal 2's space. Example: with multiples of 1 and not upside
                    // down, local (1,2,3) becomes (-1,-2,3); upside down it becomes (1,-2,-3).
                    Vector3 dimensionChanger = portal.isUpsideDown ? new Vector3(-1, 1, 1) : new Vector3(1, 1, -1);
                    Vector3 localSpacePosition = relativePositionTransform1.InverseTransformPoint(objectsToDuplicate[i].transform.position);
                    localSpacePosition = Vector3.Scale(-localSpacePosition, new Vector3(xMultiple * dimensionChanger.x, yMultiple * dimensionChanger.y, zMultiple * dimensionChanger.z));
                    duplicatedObjects[i].transform.position = relativePositionTransform2.TransformPoint(localSpacePosition);
                }
                else 
                {
                    // Fixed-offset mode, used when either transform is missing; for example,
                    // relativePosition (0, 5, 0) with yMultiple 2 keeps the copy 10 units above
                    // its source.
                    duplicatedObjects[i].transform.position = objectsToDuplicate[i].transform.position + new Vector3(relativePosition.x * xMultiple, relativePosition.y * yMultiple, relativePosition.z * zMultiple);
                }
            }
        }
    }

    /// <summary>
    /// Start sets the first transform to this object, so this normally replaces the second,
    /// partner-side transform; otherwise the first transform is replaced.
    /// </summary>
    public void ChangeOtherTransform(Transform newTransform) 
    {
        if (relativePositionTransform1 != transform)
        {
            relativePositionTransform1 = newTransform;
        }
        else 
        {
            relativePositionTransform2 = newTransform;
        }
    }

    /// <summary>
    /// Copies hidden here become visible again on the next LateUpdate whenever their sources are
    /// active.
    /// </summary>
    public void Disable() 
    {
        if (duplicatedObjects == null) { return; }
        for (int i = 0; i < duplicatedObjects.Count; i++)
        {
            if (duplicatedObjects[i] == null)
            {
                Debug.LogError("Object duplicator has a null refrence on" + gameObject.name, this);
            }
            else
            {
                duplicatedObjects[i].SetActive(false);
            }
        }
    }

    public void Enable() 
    {
        if (duplicatedObjects == null) {return;}
        for (int i = 0; i < duplicatedObjects.Count; i++)
        {
            if (duplicatedObjects[i] == null)
            {
                Debug.LogError("Object duplicator has a null refrence on" + gameObject.name, this);
            }
            else
            {
                duplicatedObjects[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only assigns fields and creates no copies; Start later overwrites both transforms from the
    /// portal.
    /// </summary>
    public void Init(List<GameObject> objectsToDuplicate, Transform relativeTransform1, Transform relativeTransform2, Vector3 relativePosition) 
    {
        this.objectsToDuplicate = objectsToDuplicate;
        this.relativePositionTransform1 = relativeTransform1;
        this.relativePositionTransform2 = relativeTransform2;
        this.relativePosition = relativePosition;
    }
}
