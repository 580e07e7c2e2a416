/*
 * Drives player gravity inside a zone of planets. Entering this trigger makes the player
 * controller orient toward gravity, and each frame while the player is inside and at least one
 * planet is listed, the planets' playerPlanetGrav vectors are summed into the player's gravity. A
 * raycast along that gravity then sets orientation sharpness from the distance to the ground.
 * Leaving restores a fixed downward gravity of 30 and the default orientation. Start links each
 * direct child's Planet to this controller, so every child needs a Planet component.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.WSA;

public class PlanetController : MonoBehaviour
{
    [SerializeField]
    public List<Planet> planets;
    public bool playerInside;
    private Planet lastvisited;


    private void Update()
    {
        if(playerInside)
        {
            if(planets.Count > 0)
            {
                CalculatePlanets();
            }
        }
    }

    private void Start()
    {
        foreach(Transform child in transform)
        {
            child.GetComponent<Planet>().planetController = gameObject.GetComponent<PlanetController>();
        }
    }



    void CalculatePlanets()
    {
        Vector3 newGravity = Vector3.zero;
        float multiplier = 0;

        foreach (var planet in planets)
        {
            newGravity += planet.playerPlanetGrav;
        }

        PlayerData.instace.playerController.Gravity = newGravity;


        // The ray starts 0.2 units above the player, against gravity, so a surface the player
        // stands on is still hit; the Player layer and triggers are ignored.
        Ray groundRay = new Ray(PlayerData.instace.playerTransform.position + -newGravity.normalized * 0.2f, newGravity.normalized);
        int notPlayerMask = ~LayerMask.GetMask("Player");

        if (Physics.Raycast(groundRay, out RaycastHit groundHit, Mathf.Infinity, notPlayerMask, QueryTriggerInteraction.Ignore))
        {
            float distanceToSurface = groundHit.distance;
            var cappedDistance = Mathf.Min(50, distanceToSurface);
            // The multiplier is 3 divided by the distance, capped at 10: 1.5 units gives 2, 3
            // gives 1 and 6 gives 0.5, and the 50-unit cap keeps the lowest hit value at 0.06. A
            // miss leaves it at 0.
            multiplier = Mathf.Clamp((3 / cappedDistance), 0, 10);
        }
        // Below 1, meaning more than 3 units from the surface or nothing hit, the player is forced
        // off the ground.
        if (multiplier < 1)
        {
            PlayerData.instace.playerController.ForceUnground();
        }
        // The resulting bonus sharpness ranges from 0 to 100.
        PlayerData.instace.playerController.BonusOrientationSharpness = multiplier * 10;
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {            
            EnablePlanetGravity();
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            DisablePlanetGravity();
        }
    }

    public void EnablePlanetGravity()
    {
        PlayerData.instace.playerController.OrientationSharpness = 1;
        PlayerData.instace.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;
        playerInside = true;
    }

    public void DisablePlanetGravity()
    {
        PlayerData.instace.playerController.Gravity = new Vector3(0, -30, 0);
        PlayerData.instace.playerController.BonusOrientationMethod = BonusOrientationMethod.None;
        PlayerData.instace.playerController.OrientationSharpness = 10;
        playerInside = false;
    }

    private void OnDrawGizmos()
    {
        Collider col = GetComponent<Collider>();

        if (col != null)
        {
            // Set the color of the Gizmos
            Gizmos.color = Color.magenta;

            // Draw the wire cube
            Gizmos.DrawWireCube(col.bounds.center, col.bounds.size);
        }
    }

}
