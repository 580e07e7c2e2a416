/*
 * Runs the effects of turning a valve when the player interacts with it. These are: optionally
 * loading a lower-deck area, hiding an invisible wall, playing turning and water sounds, spinning
 * the valve, sinking a water object and turning a connected light green. The setters let a spawner
 * supply the water object, light, material and sink depth before anyone interacts. TurnValve
 * stores the turning time in turnGreenTime, and TurnLightGreen waits that long, so the material
 * turns green about when the spinning stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Valve : Interactable
{
    [SerializeField] private AudioClip turningSound;
    [SerializeField] private AudioClip waterLoweringSound;

    [SerializeField] private float turningTime;
    [SerializeField] private float turningSpeed;

    [SerializeField] private bool canTurnOnce;

    private bool hasTurned;

    [SerializeField] private GameObject connectedLightObject;
    [SerializeField] private GameObject connectedLightMatObject;
    private Material connectedLightMat;

    [SerializeField] private GameObject waterObject;
    public GameObject InvisibleWall;

    [SerializeField] private float waterLowerAmount;
    public float waterLowerTime;
    
    public bool loadArea;
    public LowerDeckArea area;

    public override void Interact()
    {
        base.Interact();
        // Runs on the first turn, or on every call when canTurnOnce is false; once turned with
        // canTurnOnce set, only base.Interact runs.
        if (!canTurnOnce || !hasTurned)
        {
            // load area
            if (loadArea)
                LowerdecksController.Instance.LoadArea(area);
            
            hasTurned = true;
            CanInteract = false;
            SoundManager.Instance.PlayLoopingAudioOnLocation(turningSound, turningTime, transform.position, 1, 500, 1);
            SoundManager.Instance.PlayAudio(waterLoweringSound, 0.5f);

            // TurnValve must start before TurnLightGreen. A coroutine runs synchronously up to its
            // first yield, so turnGreenTime is already set when TurnLightGreen reads it.
            StartCoroutine(TurnValve(turningSpeed, turningTime));
            StartCoroutine(LowerWater(waterLowerAmount, waterLowerTime));
            
            InvisibleWall.SetActive(false);
            
            if (connectedLightObject != null)
                connectedLightObject.GetComponentInChildren<Light>().color = Color.green;

            if (connectedLightMat != null)
            {
                StartCoroutine(TurnLightGreen());
                Debug.Log("should have set lightmat color");
            }
            else
            {
                // With no material passed through SetLightObject, it is taken from the light
                // material object here. Reading .material gives this renderer its own copy, so
                // other objects that share the material keep their colour.
                connectedLightMat = connectedLightMatObject.GetComponent<MeshRenderer>().material;
                StartCoroutine(TurnLightGreen());
                Debug.Log("getting mat from existing object instead");
            }

            if (connectedLightMat == null)
                Debug.Log("didnt set lightmat");
        }
    }

    private float turnGreenTime;

    IEnumerator TurnLightGreen()
    {
        yield return new WaitForSeconds(turnGreenTime);
        connectedLightMat.color = Color.green;
        yield return null;
    }
    
    IEnumerator TurnValve(float turnSpeed, float turnTime)
    {
        turnGreenTime = turnTime;
        
        float timeTaken = 0f;
        while (timeTaken < turnTime)
        {
            yield return null;
            timeTaken += Time.deltaTime;
            transform.Rotate(Vector3.right, turnSpeed * Time.deltaTime);
        }
    }

    IEnumerator LowerWater(float amount, float time)
    {
        float timeTaken = 0f;
        float totalMoved = 0;
        while (timeTaken < time)
        {
            yield return null;
            timeTaken += Time.deltaTime;
            // The step per frame is amount / time * deltaTime. For example, amount 2 over time 10
            // at deltaTime 0.02 moves 0.004.
            float amountMoved = ((amount) / time) * Time.deltaTime;
            totalMoved += amountMoved;
            // Once the running total plus one more step would pass amount, one last adjusted step
            // is applied and the loop stops before time runs out.
            if ((totalMoved + amountMoved) > (amount))
            {
                waterObject.transform.position -= new Vector3(0, amountMoved + amount - totalMoved, 0);
                break;
            }
            else
            {
                waterObject.transform.position -= new Vector3(0, amountMoved, 0);
            }
        }
    }

    public void SetWaterObject(GameObject waterObject)
    {
        this.waterObject = waterObject;
    }

    /// <summary>
    /// This overload also supplies the material, so Interact skips reading it from
    /// connectedLightMatObject.
    /// </summary>
    public void SetLightObject(GameObject lightObject, Material lightObjectMat)
    {
        connectedLightObject = lightObject;
        connectedLightMat = lightObjectMat;
    }
    
    public void SetLightObject(GameObject lightObject)
    {
        connectedLightObject = lightObject;
    }

    public void SetWaterLowerAmount(float amount)
    {
        waterLowerAmount = amount;
    }
}
