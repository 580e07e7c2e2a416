/*
 * Runs a timed full-screen effect by dispatching a compute shader every frame. EnableEffect starts
 * HandleEffect, whose Init copies screenTex into a new random-write RenderTexture, binds both to
 * kernel 0 and shows the copy in screenImage. While isActive is set, Update advances currentTime,
 * passes timing values scaled by strengthCurve and dispatches the kernel. Once currentTime reaches
 * duration, the RawImage goes back to screenTex and the effect can be started again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MushroomShaderManager : MonoBehaviour
{
    [SerializeField] private RawImage screenImage;
    [SerializeField] private  RenderTexture screenTex;
    [SerializeField] private ComputeShader shader;
    [SerializeField] private float timeToDecay;
    
    [SerializeField] private  RenderTexture lastFrame;
    
    private float duration;
    
    [SerializeField] AnimationCurve strengthCurve;
    
    private float currentTime;
    private bool isActive;
    
    /// <summary>
    /// The first instance to Awake becomes the singleton; later ones only log an error.
    /// </summary>
    public static MushroomShaderManager instance => _instance;
    private static MushroomShaderManager _instance;
    
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError($"Multiple MushroomShaderManager", this);
        }
    }

    public void EnableEffect(float duration, float timeToDecay)
    {
        // A second call during an active effect is ignored rather than restarting it.
        if (isActive)
        {
            Debug.LogWarning("TRIED TO START MUSHROOM EFFECT BUT IT WAS ALREADY ACTIVE");
            return;
        }

        currentTime = 0f;
        // Overrides the inspector value for this run.
        this.timeToDecay = timeToDecay;
        
        
        StartCoroutine(HandleEffect(duration));
    }

    IEnumerator HandleEffect(float duration)
    {
        Init(duration);
        // Relies on Update advancing currentTime; Update does that only after Init has set
        // isActive.
        yield return new WaitUntil(() => currentTime >= duration);
        screenImage.texture = screenTex;
        isActive = false;
    }

    void Init(float duration)
    {
        isActive = true;
        this.duration = duration;
        shader.SetTexture(0, "Result", screenTex);
        
        // A new texture is made for each activation, sized like screenTex so the copy matches.
        lastFrame = new RenderTexture(screenTex.width, screenTex.height, screenTex.depth);
        lastFrame.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_UNorm;
        lastFrame.filterMode = FilterMode.Point;
        // Random write is needed for the compute kernel to write to the texture.
        lastFrame.enableRandomWrite = true;
        
        Graphics.CopyTexture(screenTex, lastFrame);
        lastFrame.Create();
        
        shader.SetTexture(0,"LastFrame",lastFrame);
        shader.SetFloat("timeToDecay",timeToDecay);
        screenImage.texture = lastFrame;
    }

    private void Update()
    {
        if (!isActive)
            return;
        
        currentTime += Time.deltaTime;
        
        shader.SetFloat("deltaTime",Time.deltaTime);
        shader.SetFloat("currentTime",currentTime);
        // The curve is sampled at normalized time; with duration 4 and currentTime 1 it reads the
        // curve at 0.25.
        shader.SetFloat("timeToDecay",timeToDecay * strengthCurve.Evaluate(currentTime/duration));
        
        // Group counts divide by 8 and round up, so a 1001-pixel width dispatches 126 groups and
        // covers the edge pixels.
        shader.Dispatch(0,Mathf.CeilToInt(screenTex.width / 8f),Mathf.CeilToInt(screenTex.height / 8f),1);
    }
    
}
