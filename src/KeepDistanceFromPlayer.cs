/*
 * While active, pushes the object outward from its parent when the player gets close. It snaps
 * back to its start only when the player is far away and the parent has moved. Example: totalDist
 * 2 gives moveDist 0.5 and returnDist 1.7. The object needs a parent at Start.
 */
using UnityEngine;

public class KeepDistanceFromPlayer : MonoBehaviour
{
    public bool isActive = false;
    private Vector3 startPos; 
    
    private Vector3 dir; 
    private float totalDist;
    private float playerDist;
    private float returnDist => totalDist *.85f;
    private float moveDist => totalDist * .25f;
    private Vector3 lastParentPos = Vector3.zero;
    
    void Start()
    {
        startPos = transform.localPosition;
        // Not normalized, so its length is totalDist; the object moves at 3 × totalDist units per
        // second.
        dir = transform.position - transform.parent.position;
        totalDist = Vector3.Distance(transform.position, transform.parent.position);
        lastParentPos = transform.parent.position;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }
    // Update is called once per frame
    void Update()
    {
        if(!isActive) return;
        
        playerDist = Vector3.Distance(PlayerData.instace.playerTransform.position, transform.position);
        
        if(playerDist <= moveDist)
            transform.position += dir * 3 * Time.deltaTime;
        else if (playerDist >= returnDist && transform.parent.position != lastParentPos)
        {
            transform.localPosition = startPos;
        }

        lastParentPos = transform.parent.position; 
    }
}
