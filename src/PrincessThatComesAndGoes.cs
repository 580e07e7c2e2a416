/*
 * Fades a figure in and out by driving two float properties on FadeInMat, along with a light's
 * intensity and a glow's scale. Appear and Dissapear set start, target and speed values and reset
 * fadeTimer. Update then advances fadeTimer up to 1, maps it through the profile curve and lerps
 * both the fade and the distortion. AssignDistortion ties the light and the glow to the inverse of
 * the distortion. Awake must store the light's intensity and the glow's scale before zeroing them.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

public class PrincessThatComesAndGoes : MonoBehaviour
{
    const string FadeParameter = "_AlphaLerp";
    const string DistortionParameter = "_distortion";
    const string AnimationParameter = "Pose";

    public StudioEventEmitter emitter;

    public AnimationCurve profile;
    public float inSpeed, outSpeed;
    float speed;

    public Light light;
    float lightSTR;
    public Transform Glow;
    Vector3 glowSize;
    FMOD.Studio.EventInstance music;
    /// <summary>
    /// The fade target used by Appear; 0 is the hidden target.
    /// </summary>
    const float FULL_ALPHA = 2;
    public enum Poses
    {
        Standing,
        Sitting,
        Lying_Down
    }
    public Animator animator;
    public Poses myPose;

    public Material FadeInMat;
    [Button(enabledMode: EButtonEnableMode.Always)]
    public void Appear()
    {
        emitter.Play();
        RuntimeManager.PlayOneShot("event:/SFX/Other/SFX Entity Appear");
        fadeTimer = 0;
        fadeTarget = FULL_ALPHA;
        distortion = 1;
        distortionTarget = 0f;
        // The fade restarts from 0 rather than from the current material value.
        fadeStart = 0;
        speed = inSpeed;
    }
    [Button(enabledMode: EButtonEnableMode.Always)]
    public void Dissapear()
    {
        emitter.Stop();
        RuntimeManager.PlayOneShot("event:/SFX/Other/SFX Entity Disappear");
        fadeTimer = 0;
        fadeTarget = 0;
        distortionTarget = 1;
        distortion = 0f;
        speed = outSpeed;
        // Starting from the material's current value lets a fade-out continue from wherever a
        // fade-in had got to.
        fadeStart  = GetCurrentFadeValue();
    }
    /// <summary>
    /// The same state change as Dissapear, but without stopping the emitter or playing a sound; the
    /// bool is not read.
    /// </summary>
    public void Dissapear(bool tf)
    {
        Debug.LogError("Dissapear forced");
        fadeTimer = 0;
        fadeTarget = 0;
        distortionTarget = 1;
        distortion = 0f;
        speed = outSpeed;
        fadeStart = GetCurrentFadeValue();
    }


    float GetCurrentFadeValue()
    {
        return FadeInMat.GetFloat(FadeParameter);
    }
    void AssignFadeValue(float val)
    {
        FadeInMat.SetFloat(FadeParameter, val);
    }
    private void Awake()
    {
        lightSTR = light.intensity;
        light.intensity = 0;
        glowSize = Glow.transform.localScale;
        Glow.localScale = Vector3.zero;
    }
    private void Start()
    {
        // Poses map to animator values 0, 1 and 2 in enum order.
        switch(myPose)
        {
            case Poses.Standing: animator.SetInteger(AnimationParameter, 0);break;
            case Poses.Sitting: animator.SetInteger(AnimationParameter, 1); break;
            case Poses.Lying_Down: animator.SetInteger(AnimationParameter, 2); break;
        }
        AssignFadeValue(0);
        // Sets the hidden targets silently, and with fadeTimer at 1 the first Update lands on the
        // curve's end value with no fade-out.
        Dissapear(false);
        fadeTimer = 1;
    }
    float fadeTimer, fadeTarget, fadeStart;
    float distortionTarget, distortion;
    private void Update()
    {
        // Example: with a speed of 0.5, fadeTimer reaches 1 after 2 seconds, and from then on the
        // values hold at profile(1).
        fadeTimer += Time.deltaTime * speed;
        fadeTimer = Mathf.Min(fadeTimer, 1);
        float val = profile.Evaluate(fadeTimer);
        float currentFade = Mathf.Lerp(fadeStart, fadeTarget, val);
        AssignFadeValue(currentFade);
        AssignDistortion(Mathf.Lerp(distortion, distortionTarget, val));
    }
    void AssignDistortion(float distortion)
    {
        FadeInMat.SetFloat(DistortionParameter, distortion);
        // A distortion of 1 gives no light and a zero-scale glow; a distortion of 0 gives the
        // stored intensity and the original glow size.
        light.intensity = Mathf.Lerp(0, lightSTR, 1-distortion);
        Glow.transform.localScale = Vector3.Lerp(Vector3.zero, glowSize, 1 - distortion);
    }
}
