/*
 * Acts as a one-shot interactable that spawns a valve prefab at spawnPoint. It hands the new Valve
 * this holder's water object, invisible wall, light, material, sink amount and sink time, plus an
 * area to load when loadArea is set. After spawning, it fires the container's Close animator
 * trigger, turns off one list of objects and turns on another.
 */
using NaughtyAttributes;
using UnityEngine;

public class ValveHolder : GenericInteractable
{
    [SerializeField] private GameObject waterObject;
    [SerializeField] private GameObject invisibleWall;
    [SerializeField] private GameObject lightObject;
    [SerializeField] private GameObject lightMatObject;
    private Material lightObjectMaterial;
    [SerializeField] private float waterLowerAmount;

    [SerializeField] private GameObject valveObject;
    [SerializeField] private AudioClip sound;
    [SerializeField] private Transform spawnPoint;

    [SerializeField] private bool loadArea;
    [ShowIf("loadArea")] [SerializeField] private LowerDeckArea area;
    
    private bool hasInteracted;

    [SerializeField] private Animator containerAnim;

    [SerializeField] private GameObject[] ObjectsToTurnOff;
    [SerializeField] private GameObject[] objectsToEnable;

    private void Start()
    {
        // Cached once so the spawned valve gets the material directly. If this stays null, the
        // valve fetches the material from its own light material object.
        if(lightMatObject != null)
            lightObjectMaterial = lightMatObject.GetComponent<MeshRenderer>().material;
    }
    
    [SerializeField] private float waterLowerTime = 10;

    public override void Interact()
    {
        base.Interact();
        // hasInteracted ensures only one valve is ever spawned, whatever else still calls
        // Interact.
        if (hasInteracted)
            return;
        
        SoundManager.Instance.PlayAudioOnLocation(sound, transform.position, 1, 500, 1, AudioRolloffMode.Logarithmic);
        
        hasInteracted = true;
        CanInteract = false;
        GameObject newValve = Instantiate(valveObject);
        newValve.transform.position = spawnPoint.position;
        newValve.transform.rotation = spawnPoint.rotation;
        Valve valveScript = newValve.GetComponent<Valve>();
        valveScript.SetWaterObject(waterObject);
        
        valveScript.SetLightObject(lightObject, lightObjectMaterial);
        valveScript.InvisibleWall = invisibleWall;
        valveScript.SetWaterLowerAmount(waterLowerAmount);
        valveScript.waterLowerTime = waterLowerTime;

        // Both loadArea and area are copied only when loadArea is set; otherwise the prefab's own
        // values stay.
        if (loadArea)
        {
            valveScript.loadArea = loadArea;
            valveScript.area = area;
        }

        CloseDoors();
        ToggleObjects(ObjectsToTurnOff, false);
        ToggleObjects(objectsToEnable, true);
    }

    public void CloseDoors()
    {
        containerAnim.SetTrigger("Close");
    }

    public void ToggleObjects(GameObject[] objects, bool state)
    {
        // Null or empty arrays are skipped without any change.
        if (objects == null || objects.Length < 1)
        {
            return;
        }
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(state);
        }
    }
    
}
