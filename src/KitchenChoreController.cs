/*
 * Runs a dish-washing chore in two steps per dish. FillSinkWithWater unlocks the dirty dishes. The
 * first InteractWithDish call moves the named dish to the sink, drops it from the dirty list and
 * locks the rest. The next call, whatever name it is given, sends the sink dish to the next free
 * drying slot for its kind, unlocks the remaining dirty dishes, and raises onFinish once none are
 * left. Dish kind comes from the object name, and a sound plays through SoundManager at each step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class KitchenChoreController : MonoBehaviour
{
    [Header("Kitchen Chore")]
    [SerializeField]private List<GameObject> dirtyDishes;
    /// <summary>
    /// Non-null only between the placing call and the washing call of InteractWithDish; this field
    /// alone decides which branch that method takes.
    /// </summary>
    [SerializeField]private GameObject currentDish; // this is the dish placed in the sionk
    [SerializeField]private List<GameObject> cleanDishes;
    [SerializeField]private Transform inkSinkPosition;
    [SerializeField]private List<Transform> cleanPlatePositions;
    [SerializeField]private List<Transform> cleanGlassPositions;
    [SerializeField]private List<Transform> cleanMetalPositions;

    [SerializeField]
    private AudioClip PutMetal, PutGlass, PutPlate, CleanMetal, CleanPlate, CleanGlass,WaterSplash;

    public UnityEvent onFinish;


    // Start is called before the first frame update
    private void Start()
    {
        // Dishes stay locked until FillSinkWithWater runs.
        InteractDisableDirtyDishes();
    }

    private void InteractEnableDirtyDishes()
    {
        foreach (GameObject dish in dirtyDishes)
        {
            dish.GetComponent<GenericInteractable>().CanInteract = true;
        }
    }
    private void InteractDisableDirtyDishes()
    {
        foreach (GameObject dish in dirtyDishes)
        {
            dish.GetComponent<GenericInteractable>().CanInteract = false;
        }
    }

    public void InteractWithDish(string name)
    {
        SoundManager.Instance.PlayAudioOnLocation(WaterSplash, transform.position);
        // A dish already in the sink makes this call the wash step, so the name argument is
        // ignored and the sink dish goes to drying.
        if (currentDish != null)
        {
            MoveDishToDry(currentDish);
            return;
        }
        else
        {
            // If no dish has this name, currentDish stays null, nothing moves, and the Remove
            // below finds nothing to remove.
            foreach (GameObject dirtyDish in dirtyDishes)
            {
                if (dirtyDish.name == name)
                {
                    Debug.Log("FoundFunny");
                    currentDish = dirtyDish;
                    // Kind is a case-insensitive substring test tried in the order plate, glass,
                    // metal, so a name holding both "metal" and "plate" counts as a plate.
                    if (dirtyDish.name.ToLower().Contains("plate"))
                    {
                        SoundManager.Instance.PlayAudioOnLocation(PutPlate, dirtyDish.transform.position);
                    }
                    else if (dirtyDish.name.ToLower().Contains("glass"))
                    {
                        SoundManager.Instance.PlayAudioOnLocation(PutGlass, dirtyDish.transform.position);
                    }
                    else if (dirtyDish.name.ToLower().Contains("metal"))
                    {
                        SoundManager.Instance.PlayAudioOnLocation(PutMetal, dirtyDish.transform.position);
                    }
                    else
                    {
                        Debug.LogWarning("Dish name does not contain plate, glass, or metal.");
                    }
                    dirtyDish.transform.position = inkSinkPosition.position;

                }
            }
        }
        // Dropping the dish from the list here means the empty-list test in MoveDishToDry passes
        // only after the last dish is dried, not when it is placed.
        dirtyDishes.Remove(currentDish);
        // The sink dish is no longer in the list, so this leaves its own CanInteract untouched
        // while all remaining dirty dishes are locked.
        InteractDisableDirtyDishes();
    }

    public void FillSinkWithWater()
    {
        InteractEnableDirtyDishes();
    }

    private void MoveDishToDry(GameObject dish)
    {
        InteractEnableDirtyDishes();
        // The washed dish is locked so it cannot start another wash or placement after it has been
        // dried.
        currentDish.GetComponent<GenericInteractable>().CanInteract = false;
        currentDish = null;
        if (dish.name.ToLower().Contains("plate"))
        {
            SoundManager.Instance.PlayAudioOnLocation(CleanPlate, dish.transform.position);
            MoveDish(dish, cleanPlatePositions);
        }
        else if (dish.name.ToLower().Contains("glass"))
        {
            SoundManager.Instance.PlayAudioOnLocation(CleanGlass, dish.transform.position);
            MoveDish(dish, cleanGlassPositions);
        }
        else if (dish.name.ToLower().Contains("metal"))
        {
            SoundManager.Instance.PlayAudioOnLocation(CleanMetal, dish.transform.position);
            MoveDish(dish, cleanMetalPositions);
        }
        else
        {
            Debug.LogWarning("Dish name does not contain plate, glass, or metal.");
        }

        // With three dishes, the third dish's drying call sees Count 0 and raises onFinish.
        if (dirtyDishes.Count < 1)
        {
            onFinish.Invoke();
        }
    }

    /// <summary>
    /// Takes the first slot and removes it from the serialized list at runtime, so each slot is
    /// used once; when a kind runs out of slots, the dish stays at the sink position.
    /// </summary>
    private void MoveDish(GameObject dish, List<Transform> cleanPositions)
    {
        if (cleanPositions.Count > 0)
        {
            dish.transform.position = cleanPositions[0].position;
            dish.transform.rotation = cleanPositions[0].rotation;
            cleanPositions.RemoveAt(0);
        }
        else
        {
            Debug.LogWarning("No available clean positions for the dish type.");
        }
    }
}
