/*
 * Spawns a ripple object at rippleTransform and destroys it after two end-of-frame waits. With
 * shouldRipple on, this happens every third frame; with rippleWhenFootstep on, it happens on each
 * CreateRippleFunc call instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerRippleEffect : MonoBehaviour
{
    [SerializeField] private GameObject rippleObject;
    [SerializeField] private Transform rippleTransform;
    [SerializeField] private bool shouldRipple;
    private int framesTilRipple = 3;
    [SerializeField] private bool rippleWhenFootstep = false;


    // Update is called once per frame
    void Update()
    {
        if (shouldRipple && !rippleWhenFootstep) 
        {
            currentFrames++;
            // The counter returns to 0 when it reaches framesTilRipple, so with the value 3 a
            // ripple starts every third frame.
            if (currentFrames == framesTilRipple) 
            {
                currentFrames = 0;
                StartCoroutine(CreateRipple());
            }
        }
    }

    public void CreateRippleFunc() 
    {
        if (rippleWhenFootstep) 
        {
            StartCoroutine(CreateRipple());
        }
    }


    /// <summary>
    /// One field is shared by every running coroutine, and each coroutine destroys whatever object
    /// the field holds once its waits finish.
    /// </summary>
    private GameObject gameObjectToDestroy;
    private int currentFrames;
    private IEnumerator CreateRipple()
    {
        if (rippleObject != null) 
        {
            gameObjectToDestroy = Instantiate(rippleObject, rippleTransform.position, Quaternion.identity);
        }

        // The two waits keep each ripple alive across two frame ends before it is destroyed.
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        if (gameObjectToDestroy != null) 
        {
            Destroy(gameObjectToDestroy);
        }
        yield return null;
    }


}
