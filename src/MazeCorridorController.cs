/*
 * Switches the pieces of one maze corridor on and off: the corridor with its cable start, the
 * teleport corridor with its cable end, and the corridors in rightsideCorridors as a group.
 * Initialize takes the cable end and start from the given cable's first two children and stores
 * the room controller. A corridor marked correct also toggles the room controller's cable along
 * with its teleport. SetCorrect has to run before Initialize for the layer change on the correct
 * cable to happen.
 */
using System.Collections.Generic;

using UnityEngine;

public class MazeCorridorController : MonoBehaviour
{
    public GameObject corridor;
    public GameObject teleportCorridor;
    public GameObject cableStart;
    public GameObject cableEnd;
    public List<MazeCorridorController> rightsideCorridors = new List<MazeCorridorController>();
    public GenericRelativeTeleport relativeTeleport;
    

    private UboatMazeRoomController roomController;
    private bool isCorrect;


    /// <summary>
    /// The room cable is switched only for the correct corridor, and roomController stays null
    /// until Initialize runs, which the null-conditional call tolerates.
    /// </summary>
    public void EnableTeleport()
    {
        if(isCorrect)
        {
            roomController?.SetEnabledCable(true);
        }
        
        
        if(cableEnd != null)
        {
            cableEnd.SetActive(true);
        }
        else
        {
            Debug.LogError("Could not find cable end");
        }
        
        teleportCorridor.SetActive(true);
    }
    public void DisableTeleport()
    {
        if(isCorrect)
        {
            roomController?.SetEnabledCable(false);
        }

        if(cableEnd != null)
        {
            cableEnd.SetActive(false);
        }
        else
        {
            Debug.LogError("Could not find cable end");
        }

        teleportCorridor.SetActive(false);
    }

    public void DisableCorridor()
    {
        corridor.SetActive(false);
        cableStart.SetActive(false);
    }

    public void EnableCorridor()
    {
        corridor.SetActive(true);
        cableStart.SetActive(true);
    }
    /// <summary>
    /// Only the neighbours' corridors and cable starts are hidden; their teleport corridors and
    /// cable ends are left as they are.
    /// </summary>
    public void DisableCorridorRight()
    {
        // if no right side corridors just return
        if(rightsideCorridors == null || rightsideCorridors.Count == 0)
        {
            return;
        }
        
        // for each right side corridor disable it
        for(int i =0;i < rightsideCorridors.Count; i++)
        {
            rightsideCorridors[i].DisableCorridor();
        }
    }
    
    public void EnableCorridorRight()
    {
        // if no right side corridors just return
        if(rightsideCorridors == null || rightsideCorridors.Count == 0)
        {
            return;
        }
        
        // for each right side corridor enable it
        for(int i =0;i < rightsideCorridors.Count; i++)
        {
            rightsideCorridors[i].EnableCorridor();
        }
    }

    /// <summary>
    /// The cable needs at least two children: child 0 becomes the end and child 1 the start. With a
    /// null cable the ends keep their inspector values, and the end stays visible until
    /// DisableTeleport runs.
    /// </summary>
    public void Initialize(UboatMazeRoomController newRoomController, GameObject cable)
    {
        roomController = newRoomController;

        if (cable != null)
        {


            cableEnd = cable.transform.GetChild(0).gameObject;
            cableStart = cable.transform.GetChild(1).gameObject;

            cableEnd.SetActive(false);

            // isCorrect is read at this moment, so a later SetCorrect does not move these cable
            // parts to layer 23.
            if (isCorrect)
            {
                cableEnd.transform.GetChild(0).gameObject.layer = 23;
                cableStart.transform.GetChild(0).gameObject.layer = 23;
            }
        }
    }

    public void SetCorrect()
    {
        isCorrect = true;
    }

    public void SetIncorrect()
    {
        isCorrect = false;
    }

}
