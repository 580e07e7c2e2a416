/*
 * Swaps a random prefab in at this object's position whenever the player's camera turns away from
 * it. Update counts frames: every 300th frame re-checks the distance to the player and resets the
 * counter. While the player is within maxDistance, every 30th frame tests the view angle. Only one
 * swap happens per look-away, and looking back arms the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using NaughtyAttributes;

public class Switcheroo : MonoBehaviour
{
    [RangeAttribute(-1, 1)]
    [SerializeField] private float maxDot;
    [SerializeField] private List<GameObject> switchObjects;
    [SerializeField] private bool switchingEnabled = true;
    private bool active;
    private bool hasSwitched;
    private int frameCount;
    private PlayerData playerData;
    private GameObject currentObject;
    [SerializeField] private float maxDistance = 30;
    private int lastObjectIndex = -1;
    
    void Start()
    {
        playerData = PlayerData.instace;
    }

    // Update is called once per frame
    void Update()
    {
        frameCount++;

        // The distance check runs before the enabled test, so switching turns back on when the
        // player returns.
        if(frameCount % 300 == 0)
        {
            CheckDistance();
            frameCount = 0;
        }
        
        if(switchingEnabled == false)
            return;

        if(frameCount % 30 == 0)
        {   
            ChangeCheck();
        }
    }

    void CheckDistance()
    {
        switchingEnabled = Vector3.Distance(playerData.playerTransform.position, this.transform.position) < maxDistance;
    }


    void ChangeCheck()
    {
        if(Vector3.Dot(playerData.playerCameraTransform.forward.normalized, (this.transform.position - playerData.playerCameraTransform.position).normalized) < maxDot)
        {
            if (!hasSwitched)
                SwitchObject();


            hasSwitched = true;
        }
        else
        {
            hasSwitched = false;
        }
    }

    void SwitchObject()
    {
        if(currentObject != null)
            Destroy(currentObject);
        

        int switchIndex;
        do
        {
            // The int overload excludes Count, and the loop rerolls the previous index unless the
            // list holds one prefab.
            switchIndex = Random.Range(0, switchObjects.Count);
        } while (switchIndex == lastObjectIndex && switchObjects.Count > 1);

        // The new object is parented to this one and tracked, so the next swap destroys only this
        // spawned copy.
        currentObject = Instantiate(switchObjects[switchIndex], this.transform.position, Quaternion.identity, transform);
        lastObjectIndex = switchIndex;
        
    }

}
