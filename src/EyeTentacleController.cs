using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// 
/// This script controls what happens when player solves the Eye puzzle in 1-4
/// 
/// If all eyes are closed, "isGreen" is true & eyeTentacle can be animated via Eye.cs
/// 
/// </summary>
public class EyeTentacleController : MonoBehaviour
{   [Header ("Light Settings")]
    /// Eyes turn this orange-ish color
    [SerializeField] Color eyesOpenColor;

    /// Eyes turn this green/blue-ish color
    [SerializeField] Color eyesClosedColor;

    /// When puzzle is solved, change eyeTentacle color to this
    Color puzzleFinishedColor = Color.blue;
    [SerializeField] float lightOnVolume = 1;

    [SerializeField] float lightOffVolume = 1;
    [SerializeField] float lightBuzzVolume = 1;


    [SerializeField] public AudioClip lightOnSound;
    [SerializeField] AudioClip lightOffSound;
    [SerializeField] AudioClip lightBuzzSound;
    [SerializeField] Transform soundPos;
    
    /// Light to change color for when all eyes are closed/open
    [SerializeField] Light statusLight;

    /// The object in the scene with visible light in the eyeshape. Has its own light pointing up that changes color
    [SerializeField] GameObject cavelightObject;
    private Material cavelightObjectMat;

    /// List of all the eyes that determine if "isGreen" is active or not
    [HorizontalLine (2f, EColor.Indigo)]
    [SerializeField] List<Eye> eyes;
    /// Used in an update loop to constantly check if all eyes are closed 
    [SerializeField] int numberOfEyesClosed; 

    /// Tentacle used with eyeGateAnimFree.shader
     Material tentacleMat;
    
    /// The animation state of the tentacle animation
    [HorizontalLine(2f, EColor.Indigo)]
    [Header ("Animation Settings")]
    [SerializeField] float animValue;
    [SerializeField] float usedAnimSpeed;
    /// <summary>
    /// 1 is the starting target. It becomes 0 once all eyes close.
    /// </summary>
    private float targetAnimValue = 1f;
    [SerializeField] float fleeAnimSpeed = 1f;
    [SerializeField] float returnAnimSpeed = 0.33f;
    public bool isGreen;
    private bool hasTriggered;

    private bool previousIsGreenState;

    // Start is called before the first frame update
    void Start()
    {
        // The first MeshRenderer found on this object or its children drives the tentacle through
        // its own material instance.
        if (GetComponentInChildren<MeshRenderer>().material != null)
            tentacleMat = GetComponentInChildren<MeshRenderer>().material;
        if (cavelightObject.GetComponent<MeshRenderer>().material != null)
            cavelightObjectMat = cavelightObject.GetComponent<MeshRenderer>().material;
        
        usedAnimSpeed = fleeAnimSpeed;
        previousIsGreenState = isGreen;
    }

    // Update is called once per frame
    void Update()
    {
        // isGreen is recomputed here and again inside UpdateControllerLight. Both calls read the
        // same eye states within one frame.
        CheckIfAllEyesClosed();

        //If all eyes are closed, then disolve the blue tentacle(animate via the AnimValue) and change the lights color.
        //Otherwise make the tentacle creep back into wall
        UpdateTentacleAnimation();
        // Once PuzzleSolvedColor sets hasTriggered, which is never cleared in this class, lights
        // and sounds stop reacting. The tentacle still eases toward the last target set.
        if (!hasTriggered)
        {
            UpdateControllerLight();
            if (previousIsGreenState != isGreen)
            {
                // State has changed
                if (isGreen)
                {
                    // The gate only retracts when lightOnSound is assigned. Otherwise
                    // targetAnimValue keeps its old value.
                    if (lightOnSound != null)
                    {
                        targetAnimValue = 0;
                        usedAnimSpeed = fleeAnimSpeed;
                        SoundManager.Instance.PlayAudioOnLocation(lightOnSound, soundPos.position, lightOnVolume, 50, 1f, AudioRolloffMode.Logarithmic);
                        SoundManager.Instance.PlayLoopingAudioOnLocation(lightBuzzSound, soundPos.position, lightBuzzVolume, 15f, 1f);
                    }
                }
                else
                {
                    targetAnimValue = 1;
                    usedAnimSpeed = returnAnimSpeed;
                    SoundManager.Instance.PlayAudioOnLocation(lightOffSound, soundPos.position, lightOffVolume, 50, 1f, AudioRolloffMode.Logarithmic);
                    // The buzz loop is removed by clip, matching how it was started.
                    SoundManager.Instance.RemoveLoopingSound(lightBuzzSound);
                }
                previousIsGreenState = isGreen;
            }
        }
        TentacleAnimation();

    }

    void TentacleAnimation()
    {
        // This is an exponential approach that never lands exactly on the target. At speed 1 and
        // 60 fps, each frame closes about 1.7% of the remaining gap.
        animValue = Mathf.Lerp(animValue, targetAnimValue, usedAnimSpeed * Time.deltaTime);
    }

    /// <summary>
    /// An empty list counts as all closed, since 0 == 0 sets isGreen.
    /// </summary>
    bool CheckIfAllEyesClosed()
    {
        numberOfEyesClosed = 0;

        for(int i = 0; i < eyes.Count; i++)
        {
            if(eyes[i].currentState == Eye.EyeState.Closed)
            {
                numberOfEyesClosed += 1;
            }
        }

        if(numberOfEyesClosed == eyes.Count)
        {
            isGreen = true;
            return true;
        }
        else
        {
            isGreen = false;
            return false;
        }
    }

    void UpdateTentacleAnimation()
    {
        tentacleMat.SetFloat("_displayFrame", animValue);
    }

    void UpdateControllerLight()
    {
        if(CheckIfAllEyesClosed() == true)
        {
            statusLight.color = eyesClosedColor;
            cavelightObjectMat.SetColor("_EmissionColor", eyesClosedColor);
        }
        else
        {
            statusLight.color = eyesOpenColor;
            cavelightObjectMat.SetColor("_EmissionColor", eyesOpenColor);
        }
    }

    /// <summary>
    /// Invoked from Eye.cs when all eyes are closed
    /// </summary>
    public void PuzzleSolvedColor()
    {
        hasTriggered = true;
        statusLight.color = puzzleFinishedColor;
        cavelightObjectMat.SetColor("_EmissionColor", puzzleFinishedColor);
    
        SoundManager.Instance.PlayAudioOnLocation(lightOnSound, soundPos.position, lightOnVolume, 50, 1f, AudioRolloffMode.Logarithmic);
    }
}
