using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The G key flips gravity. It either negates the player's gravity at once, or swaps the collider
/// radii and blends every planet's strength to its negative over duration.
/// </summary>
public class InvertPlanetGravity : MonoBehaviour
{
    [SerializeField]
    private float duration = 1f;

    [SerializeField]
    private bool doPlayerInstead;

    [SerializeField]
    private List<Planet> planets;
    
    [SerializeField]
    private List<SphereCollider> bigPlanets;

    [SerializeField]
    private List<SphereCollider> smallPlanets;

    [SerializeField]
    private AnimationCurve gravityCurve;

    private bool isInverting;
    private bool inverted;
    void Update()
    {
        // isInverting blocks a second press during a blend. Otherwise two coroutines would lerp
        // the same planets from half-blended values.
        if (Input.GetKeyDown(KeyCode.G) && !isInverting)
        {
            StartCoroutine(InvertGravity());
        }
    }

    private IEnumerator InvertGravity()
    {
        // The player stays ungrounded a little longer than the blend (1.3 s by default), so ground
        // snapping cannot hold them during the flip.
        PlayerData.instace.playerController.ForceUnground(duration+0.3f);

        isInverting = true;
        // Toggled before the branch, so it also counts presses in player mode and decides which
        // radii the next planet flip uses.
        inverted = !inverted;
        
        if(doPlayerInstead == true)
        {
            PlayerData.instace.playerController.Gravity = -PlayerData.instace.playerController.UnscaledGravity;
            isInverting = false;
            yield break;
        }

        foreach (var bigPlanet in bigPlanets)
        {
            // Radii are set instantly at the start, not blended.
            if (inverted == true)
            {
                //Radius to become big.
                bigPlanet.radius = 4f;
            }
            else
            {
                //This is literally the scale of the object to get back to the original. Cool!
                bigPlanet.radius = 1.28f;
            }
        }

        foreach (var smallPlanet in smallPlanets)
        {
            if (inverted == true)
            {
                //Radius to become small
                smallPlanet.radius = 2f;
            }
            else
            {
                //This is literally the scale of the object to get back to the original. Cool!
                smallPlanet.radius = 6f;
            }
        }

        // Lists to store original and target gravities
        List<float> originalGravities = new List<float>();
        List<float> targetGravities = new List<float>();

        // Initialize original and target gravities
        foreach (var planet in planets)
        {
            // Targets are the negated current values, so each press flips the sign: 9.8 becomes
            // -9.8, then 9.8 again.
            originalGravities.Add(planet.gravityStrength);
            targetGravities.Add(planet.gravityStrength * -1);
        }

        // Interpolate gravity strengths over the duration
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Calculate interpolation factor
            float t = elapsedTime / duration;

            float curvedT = gravityCurve.Evaluate(t);

            // Interpolate gravity strengths
            for (int i = 0; i < planets.Count; i++)
            {
                // These lists are indexed in step with planets, so planets must not change while a
                // blend runs.
                planets[i].gravityStrength = Mathf.Lerp(originalGravities[i], targetGravities[i], curvedT);
            }

            yield return null;
        }

        // Ensure final gravity strengths are set
        for (int i = 0; i < planets.Count; i++)
        {
            // Set exactly because the last t can pass 1 and the curve's end value need not be 1.
            planets[i].gravityStrength = targetGravities[i];
        }

        isInverting = false;
    }
}
