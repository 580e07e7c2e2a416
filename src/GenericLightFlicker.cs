/*
 * Drives the intensity of the Light on the same object from a looping pattern of letters chosen by
 * the serialized style. Update adds up time, and once per interval UpdateLight reads the next
 * letter, turns it into a multiple of the intensity captured at Start, and writes that to the
 * light. The letter list is rebuilt whenever the serialized style differs from the one it was
 * built from, so the style can be switched while playing. onUpdateLight fires when the letter
 * changes, and onTurnedOff fires when the light drops from lit to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Light))]
public class GenericLightFlicker : MonoBehaviour
{
    public enum LightStyleEnum
    {
        Normal,
        FlickerFirstVariety,
        SlowStrongPulse,
        CandleFirstVariety,
        FastStrobe,
        GentlePulse1,
        FlickerSecondVariety,
        CandleSecondVariety,
        CandleThirdVariety,
        SlowStrobeFourthVariety,
        FluorescentFlicker,
        SlowPulseNotFadeToBlack
    }

    public float interval = 0.1f;
    public UnityEvent onUpdateLight;
    public UnityEvent onTurnedOff;

    /// <summary>
    /// Starting value of the timer, so several lights with the same pattern can step out of sync
    /// with each other.
    /// </summary>
    [SerializeField] float timeOffset;
    Light lightBulb;
    /// <summary>
    /// Base intensity read once at Start. Every pattern letter scales this value, so later changes
    /// to the light's intensity do not move the base.
    /// </summary>
    float initLight;
    string lightString;
    List<char> stringChars;
    int currentStringChar;
    /// <summary>
    /// Letter applied on the previous step. It starts as the default char, which no pattern letter
    /// equals, so the first step always fires onUpdateLight.
    /// </summary>
    char lastChar;
    float timer;
    [SerializeField] LightStyleEnum lightEnum;
    /// <summary>
    /// Style the current letter list was built from. UpdateLight compares it with lightEnum on each
    /// step to notice changes made at runtime.
    /// </summary>
    LightStyleEnum currentLightStyle;
    // Start is called before the first frame update
    void Start()
    {
        timer = timeOffset;
        lightBulb = GetComponent<Light>();
        initLight = lightBulb.intensity;
        InitializeLightString();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= interval)
        {
            // Subtracting keeps the leftover time so the average rate stays at one step per
            // interval, but a long frame still advances only one step. For example, with interval
            // 0.1 a timer of 0.25 becomes 0.15, and the next frame steps again.
            timer -= interval;
            UpdateLight();
        }


    }

    void InitializeLightString()
    {
        Debug.Log("InitializeLightString");
        // Each letter is one step lasting interval seconds, mapped to intensity by
        // CalculateIntensity. For example, FastStrobe alternates 'm' (0.7 times base) with 'a'
        // (off).
        switch (lightEnum)
        {
            case LightStyleEnum.Normal:
                lightString = "m"; break;
            case LightStyleEnum.FlickerFirstVariety:
                lightString = "mmnmmommommnonmmonqnmmo"; break;
            case LightStyleEnum.SlowStrongPulse:
                lightString = "abcdefghijklmnopqrstuvwxyzyxwvutsrqponmlkjihgfedcba"; break;
            case LightStyleEnum.CandleFirstVariety:
                lightString = "mmmmmaaaaammmmmaaaaaabcdefgabcdefg"; break;
            case LightStyleEnum.FastStrobe:
                lightString = "mamamamamama"; break;
            case LightStyleEnum.GentlePulse1:
                lightString = "jklmnopqrstuvwxyzyxwvutsrqponmlkj"; break;
            case LightStyleEnum.FlickerSecondVariety:
                lightString = "nmonqnmomnmomomno"; break;
            case LightStyleEnum.CandleSecondVariety:
                lightString = "mmmaaaabcdefgmmmmaaaammmaamm"; break;
            case LightStyleEnum.CandleThirdVariety:
                lightString = "mmmaaammmaaammmabcdefaaaammmmabcdefmmmaaaa"; break;
            case LightStyleEnum.SlowStrobeFourthVariety:
                lightString = "aaaaaaaazzzzzzzz"; break;
            case LightStyleEnum.FluorescentFlicker:
                lightString = "mmamammmmammamamaaamammma"; break;
            case LightStyleEnum.SlowPulseNotFadeToBlack:
                lightString = "abcdefghijklmnopqrrqponmlkjihgfedcba"; break;
            default:
                lightString = "m"; break;
        }

        currentLightStyle = lightEnum;
        // Restarting at index 0 keeps the index in range when the new list is shorter than the old
        // one.
        currentStringChar = 0;
        stringChars = new List<char>(lightString.ToCharArray());
    }

    void UpdateLight()
    {
        // Checking on every step picks up style changes made in the inspector during play.
        if (currentLightStyle != lightEnum)
        {
            InitializeLightString();
        }

        var currentChar = stringChars[currentStringChar];
        if (currentChar != lastChar) onUpdateLight.Invoke();

        float newIntensity = CalculateIntensity(currentChar);

        // Compares against the light's actual intensity, so onTurnedOff fires only on the step
        // where it goes from lit to zero and not again on a run of consecutive 'a' letters.
        if (lightBulb.intensity != 0f && newIntensity == 0f) onTurnedOff.Invoke();

        lightBulb.intensity = newIntensity;

        // Wraps to 0 after the last letter so the pattern loops. For example, with the 12-letter
        // FastStrobe string, index 11 goes back to 0.
        currentStringChar = (currentStringChar + 1) % stringChars.Count;
        lastChar = currentChar;
    }

    float CalculateIntensity(char c)
    {
        // From 'g' (0.1) through 'p' (1.0) to 'z' (2.0), each letter adds 0.1 times the base. 'b'
        // to 'f' step by 0.01, 'a' is fully off, and any other character keeps the base. For
        // example, a base of 2 with 'm' gives 1.4.
        switch (c)
        {
            case 'z': return initLight * 2f;
            case 'y': return initLight * 1.9f;
            case 'x': return initLight * 1.8f;
            case 'w': return initLight * 1.7f;
            case 'v': return initLight * 1.6f;
            case 'u': return initLight * 1.5f;
            case 't': return initLight * 1.4f;
            case 's': return initLight * 1.3f;
            case 'r': return initLight * 1.2f;
            case 'q': return initLight * 1.1f;
            case 'p': return initLight * 1.0f;
            case 'o': return initLight * 0.9f;
            case 'n': return initLight * 0.8f;
            case 'm': return initLight * 0.7f;
            case 'l': return initLight * 0.6f;
            case 'k': return initLight * 0.5f;
            case 'j': return initLight * 0.4f;
            case 'i': return initLight * 0.3f;
            case 'h': return initLight * 0.2f;
            case 'g': return initLight * 0.1f;
            case 'f': return initLight * 0.05f;
            case 'e': return initLight * 0.04f;
            case 'd': return initLight * 0.03f;
            case 'c': return initLight * 0.02f;
            case 'b': return initLight * 0.01f;
            case 'a': return 0f;
            default: return initLight;
        }
    }
}
