using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.XR;

/// <summary>
/// This script handles which portals are active
/// </summary>
public class PortalController : MonoBehaviour
{

    [HideInInspector]
    public UnityEngine.Shader GetShader { get { return portalShader; } }

    private static PortalController _instance;

    public static PortalController Instance { get { return _instance; } }

    [SerializeField] GameObject[] portals;
    /// <summary>
    /// Seconds each portal stays on after it stops being the closest, indexed like portals.
    /// </summary>
    private float[] timeUntilDisable;

    private GameObject lastActivePortal;

    [SerializeField]
    private Shader portalShader;

    private void Awake()
    {
        if(_instance != null)
        {
            Debug.LogError("MORE THAN ONE PortalController IN THE SCENE");
            foreach (var portalController in FindObjectsOfType(typeof(PortalController)))
            {
                Debug.LogError(portalController.name + " Has PortalController", portalController);
            }
        }
        else
        {
            _instance = this;
        }
    }

    void Start()
    {
        //Makes the timeUntilDisable array the same size as the portal array
        timeUntilDisable = new float[portals.Length];

        for (int i = 0; i < portals.Length; i++)
        {
            // Entries without a Portal are left in their scene state.
            if(portals[i].GetComponent<Portal>() == null)
            {
                Debug.LogError("Could not find portal on: " + i);
            }
            else
            {
                portals[i].GetComponent<ObjectDuplicator>().Disable();
                portals[i].gameObject.SetActive(false);
                timeUntilDisable[i] = 0;
            }
        }
        if(portals.Length != 0)
        {
            //Finds the current portal closes to the player
            GameObject closestPortal = portals.OrderBy(x => Vector3.Distance(x.transform.position, PlayerData.instace.playerTransform.position)).First();

            //turns on the closes portal and enables its portal shader
            for (int i = 0; i < portals.Length; i++)
            {
                if (closestPortal == portals[i])
                {
                    // The closest portal gets one second before the countdown can turn it off.
                    timeUntilDisable[i] = 1f;
                }
            }
            closestPortal.GetComponent<ObjectDuplicator>().Enable();
            closestPortal.SetActive(true);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // These counters advance every frame, even with no portals.
        PlayerData.instace.timeSinceLastPortal += Time.deltaTime;
        PlayerData.instace.framesSinceLastPortal += 1;
        for (int i = 0; i < portals.Length; i++) 
        {
            //lowers the disable time of the portal
            if(portals[i] != lastActivePortal)
            {
                timeUntilDisable[i] -= Time.deltaTime;

                //Disables portal shader
                if(timeUntilDisable[i] <= 0 && portals[i].activeSelf)
                {
                    portals[i].GetComponent<ObjectDuplicator>().Disable();
                    portals[i].gameObject.SetActive(false);
                }
            }
        }
        

        if(portals.Length != 0)
        {
            //Finds the current portal closes to the player
            GameObject closestPortal = portals.OrderBy(x => Vector3.Distance(x.transform.position, PlayerData.instace.playerTransform.position)).First();

            //turns on the closes portal and enables its portal shader
            if (lastActivePortal != null)
            {
                // The first Update only records the closest portal, because lastActivePortal
                // starts null.
                for (int i = 0; i < portals.Length; i++)
                {
                    if (closestPortal == portals[i])
                    {
                        timeUntilDisable[i] = 1f;
                    }
                }
                if (closestPortal != lastActivePortal)
                {
                    // The previous portal keeps its remaining time and is turned off by the
                    // countdown once that runs out.
                    if (!closestPortal.activeSelf)
                    {
                        closestPortal.GetComponent<ObjectDuplicator>().Enable();
                    }
                    closestPortal.SetActive(true);
                    lastActivePortal = closestPortal;
                }
            }
            else
            {
                lastActivePortal = closestPortal;
            }



            //If portal has booleon enabled it will activate the pair "dimension" on the other side of the scene that the player is unable to see
            //OBS EVERYTHING IS CURRENTLY SNAPPED TO THE GROUND, SO IF SOMETHING HAPPENS THE GROUND HAS TO BE TURNED OFF OR SOMETHING
            for (int i = 0; i < portals.Length; i++)
            {
                // Pair portals are only ever switched on here, never off.
                if(portals[i].activeSelf)
                {
                    if (portals[i].GetComponent<Portal>().activatePairPortal)
                    {
                        portals[i].GetComponent<Portal>().pairPortal.SetActive(true);

                    }
                }
                
            }
        }

        
    }
}
