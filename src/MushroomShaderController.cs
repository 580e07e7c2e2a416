/*
 * Runs compute kernel 0 every frame with screenTex as Result and a copy of it as LastFrame, and
 * shows that copy on a RawImage. Init must run before the first Update, because strengthCurve and
 * duration are only set there.
 */
using UnityEngine;
using UnityEngine.UI;

public class MushroomShaderController : MonoBehaviour
{
    [SerializeField] RenderTexture screenTex;
    [SerializeField] RenderTexture lastFrame;
    [SerializeField] ComputeShader shader;

    [SerializeField] float timeToDecay;

    float duration;

    AnimationCurve strengthCurve;

    float currentTime;


    public void Init(RawImage rawImageToChange, float duration, AnimationCurve strengthCurve)
    {
        this.duration = duration;
        this.strengthCurve = strengthCurve;
        currentTime = 0;
        shader.SetTexture(0, "Result", screenTex);
        lastFrame = new RenderTexture(screenTex.width, screenTex.height, screenTex.depth);
        lastFrame.graphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_UNorm;
        lastFrame.filterMode = FilterMode.Point;
        lastFrame.enableRandomWrite = true;
        Graphics.CopyTexture(screenTex, lastFrame);
        lastFrame.Create();
        shader.SetTexture(0, "LastFrame", lastFrame);
        shader.SetFloat("timeToDecay", timeToDecay);
        rawImageToChange.texture = lastFrame;
    }

    void Update()
    {
        currentTime += Time.deltaTime;
        shader.SetFloat("deltaTime", Time.deltaTime);
        shader.SetFloat("currentTime", currentTime);
        // The curve is read at the elapsed fraction of duration, so with duration 4 and
        // currentTime 2 it is sampled at 0.5. The result scales timeToDecay and replaces the
        // unscaled value set in Init.
        shader.SetFloat("timeToDecay", timeToDecay * strengthCurve.Evaluate(currentTime / duration));
        // Ceiling division covers partial tiles: a width of 1000 gives 125 groups and a width of
        // 1001 gives 126.
        shader.Dispatch(0, Mathf.CeilToInt(screenTex.width / 8f), Mathf.CeilToInt(screenTex.height / 8f), 1);
    }

}
