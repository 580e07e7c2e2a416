/*
 * Switches groups of scene objects on and off by area, using LoadZone flag values. loadedZones
 * records which areas are active. UpdateLoadZones activates the requested areas, skipping any
 * already loaded, then deactivates the unload set and updates the mask. Each object change runs
 * one frame later through a coroutine, and Start loads startZones while unloading every other
 * area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script is used for enabling and disabling loadzones without functiona calls if that is what you want. 
/// LoadUnload zongs should be code based and explained in the adress as to what happens. In the loaduload zone 
/// itself this script is called and handles the rest.
/// </summary>
public class LoadZoneController : MonoBehaviour
{
    /// <summary>
    /// Singleton set by the first controller to run Awake.
    /// </summary>
    public static LoadZoneController Instance;
    /// <summary>
    /// Areas loaded by Start; every other area is unloaded then.
    /// </summary>
    [SerializeField] LoadZone startZones;

    /// <summary>
    /// Objects for each area; null entries are skipped when toggling.
    /// </summary>
    [SerializeField] GameObject[] hospitalObjs;
    [SerializeField] GameObject[] overworldObjs;
    [SerializeField] GameObject[] campsiteObjs;
    [SerializeField] GameObject[] mineObjs;
    [SerializeField] GameObject[] docksObjs;
    [SerializeField] GameObject[] lowerdecksObjs;
    [SerializeField] GameObject[] towerObjs;

    /// <summary>
    /// Bitmask of areas currently treated as loaded.
    /// </summary>
    LoadZone loadedZones;

    /// <summary>
    /// Starts from None and ORs in every defined value, then masks the complement with that set. If
    /// the defined flags were 1, 2 and 4, an input of 2 would give ~2 &amp; 7 = 5.
    /// </summary>
    public static LoadZone InvertLoadzone(LoadZone invertLoadzone)
    {
        //Find all flags available in loadzone and put it all into one variable
        LoadZone allZones = LoadZone.None;
        foreach (LoadZone loadZone in System.Enum.GetValues(typeof(LoadZone)))
        {
            allZones |= loadZone;
        }

        //Invert one loadzone(bool unloadZone = false) from allzones variable (OR (unloadZone = true) other loadzones to allzones)
        return (~invertLoadzone) & allZones;
    }

    private void Awake()
    {
        
        if(Instance != null)
        {
            Debug.LogError("MORE THAN ONE LOAD ZONE CONTROLLER IN THE SCENE");
            foreach (var loadZoneController in FindObjectsOfType(typeof(LoadZoneController)))
            {
                Debug.LogError(loadZoneController.name + " Has controller", loadZoneController);
            }
        }
        else
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // loadedZones is set to the complement of startZones so the start areas count as unloaded
        // and really get activated. UpdateLoadZones then leaves loadedZones equal to startZones.
        LoadZone loadZone = ~startZones;
        loadedZones = loadZone;

        loadZone &= ~startZones;
        UpdateLoadZones(startZones, loadZone);
    }

    /// <summary>
    /// Waits one frame before toggling. Coroutines started in the same call resume in start order,
    /// so a later deactivation wins over an earlier activation.
    /// </summary>
    IEnumerator ChangeAllObjSates(GameObject[] objs, bool IsActive)
    {
        yield return null;
        foreach (GameObject gameObject in objs)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(IsActive);
            }
        }
    }
    /// <summary>
    /// Activation is skipped for areas already in loadedZones, but deactivation always runs. This
    /// reads loadedZones, so UpdateLoadZones must call it before changing the mask.
    /// </summary>
    void ChangeLoadState(LoadZone loadzones, bool isActive)
    {
        if (loadzones.HasFlag(LoadZone.Hospital))
        {
            if (!isActive || !loadedZones.HasFlag(LoadZone.Hospital))
            {
                StartCoroutine(ChangeAllObjSates(hospitalObjs, isActive));
            }
        }

        if (loadzones.HasFlag(LoadZone.Overworld))
        {
            if (!isActive || !loadedZones.HasFlag(LoadZone.Overworld))
            {
                StartCoroutine(ChangeAllObjSates(overworldObjs, isActive));
            }
        }

        if (loadzones.HasFlag(LoadZone.Campsite))
        {
            if (!isActive || !loadedZones.HasFlag(LoadZone.Campsite))
            {
                StartCoroutine(ChangeAllObjSates(campsiteObjs, isActive));
            }
        }

        if (loadzones.HasFlag(LoadZone.Mine))
        {
            if (!isActive || !loadedZones.HasFlag(LoadZone.Mine))
            {
                StartCoroutine(ChangeAllObjSates(mineObjs, isActive));
            }
        }

        if (loadzones.HasFlag(LoadZone.Docks))
        {
            if (!isActive || !loadedZones.HasFlag(LoadZone.Docks))
            {
                StartCoroutine(ChangeAllObjSates(docksObjs, isActive));
            }
        }

        if (loadzones.HasFlag(LoadZone.Lowerdecks))
        {
            if (!isActive || !loadedZones.HasFlag(LoadZone.Lowerdecks))
            {
                StartCoroutine(ChangeAllObjSates(lowerdecksObjs, isActive));
            }
        }

        if (loadzones.HasFlag(LoadZone.Tower))
        {
            if (!isActive || !loadedZones.HasFlag(LoadZone.Tower))
            {
                StartCoroutine(ChangeAllObjSates(towerObjs, isActive));
            }
        }

    }
    /// <summary>
    /// Example: with loadedZones = Overworld, calling this with Overworld|Mine to load and
    /// Overworld to unload skips reloading Overworld, activates Mine, deactivates Overworld and
    /// leaves Mine as the only loaded area.
    /// </summary>
    public void UpdateLoadZones(LoadZone loadZones, LoadZone unloadZones)
    {
        ChangeLoadState(loadZones, true);
        loadedZones |= loadZones;

        ChangeLoadState(unloadZones, false);
        loadedZones &= ~unloadZones;
    }

    /// <summary>
    /// loadedZones is not updated here, so a later UpdateLoadZones still treats Docks as unloaded.
    /// </summary>
    public void LoadDocks()
    {
        StartCoroutine(ChangeAllObjSates(docksObjs, true));
    }
}
