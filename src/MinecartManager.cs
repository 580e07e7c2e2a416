/*
 * Runs two one-off scripted events in an area. The first time the player comes within any
 * configured sphere, a fallen-rock set piece appears with screen shake and repeated sound. When a
 * given minecart comes to rest on a given rail, the cart and some blocking objects are destroyed.
 * An explosion of particles, screen shake and sound then plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MinecartManager : MonoBehaviour
{
    /// <summary>
    /// A sphere around a transform; the player triggers the rock fall by being strictly inside any
    /// one of them.
    /// </summary>
    [System.Serializable]
    public struct WithinRangeCheckers
    {
        public Transform transform;
        public float radius;
    }

    [SerializeField] Rail explosionRail;
    [SerializeField] Minecart explosionMinecart;
    [SerializeField] GameObject explosionPrefab;
    [Header("Min,Max")]
    [SerializeField] Vector2 explosionRadius;
    [SerializeField] int amountOfParticlesToSpawn;
    [SerializeField] GameObject rocksToRemove;
    [SerializeField] GameObject[] objectsToRemove;

    /// <summary>
    /// Set once the explosion fires; Update then returns early, because the minecart it checks no
    /// longer exists.
    /// </summary>
    bool hasExploded = false;

    Vector3 explosionPosition;

    [SerializeField] Transform[] explosionPositions;

    [SerializeField] GameObject fallenRocksObject;
    [SerializeField] AudioClip fallenRockSound;
    [SerializeField] Collider[] collidersToRemoveWhenFallingRocks;
    [SerializeField] float fallenRockSoundVolume;

    [SerializeField] AudioClip explosionSound;
    [SerializeField] float explosionSoundVolume;

    bool rockshasFallen = false;

    [SerializeField] WithinRangeCheckers[] withinRangeCheckers;

    private void Update()
    {
        // This check sits before the hasExploded return, so the rock fall can still happen after
        // the explosion.
        if(WithinRange() && !rockshasFallen){
            rockshasFallen = true;
            SpawnFallenRocks();
        }

        if (hasExploded == true)
            return;

        // A cart only comes to rest through StopCart, which makes the reached rail currentRail, so
        // this fires when the cart's trip ends on explosionRail.
        if (explosionMinecart.currentRail == explosionRail && explosionMinecart.moving == false)
        {
            hasExploded = true;
            // The position is copied before the cart is destroyed because SpawnParticles keeps
            // using it over later frames.
            explosionPosition = explosionMinecart.gameObject.transform.position;

            Destroy(rocksToRemove);
            Destroy(explosionMinecart.gameObject);
            
            for (int i = 0; i < objectsToRemove.Length; i++)
            {
                Destroy(objectsToRemove[i]);
            }

            // The destroyed cart held this rail, so it is released for other carts.
            explosionRail.occupied = false;
            StartCoroutine(SpawnParticles());
            SoundManager.Instance.PlayAudioOnLocation(explosionSound, explosionPosition, explosionSoundVolume, 500f, 1f, AudioRolloffMode.Logarithmic);
        }
    }

    bool WithinRange(){
        for (int i = 0; i < withinRangeCheckers.Length; i++)
        {
            if(Vector3.Distance(PlayerData.instace.playerTransform.position, withinRangeCheckers[i].transform.position) < withinRangeCheckers[i].radius){
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Spawns one burst per frame for amountOfParticlesToSpawn frames. Each burst places one
    /// particle at the cart's last position plus one at each extra point. Every particle is scaled
    /// uniformly between the two explosionRadius values and removed after 2.5 seconds. For example,
    /// 10 bursts with 3 extra points create 40 particles.
    /// </summary>
    IEnumerator SpawnParticles()
    {
        int counter = 0;
        while (counter < amountOfParticlesToSpawn)
        {
            counter++;
            GameObject particle = Instantiate(explosionPrefab);
            particle.transform.position = explosionPosition;
            particle.transform.localScale = Vector3.one * Random.Range(explosionRadius.x,explosionRadius.y);

            Destroy(particle,2.5f);

            ScreenShake.Instance.Shake(7, .2f, ScreenShake.ShakeCurveType.ShakeCurve);

            for (int i = 0; i < explosionPositions.Length; i++)
            {
                GameObject particle1 = Instantiate(explosionPrefab);
                particle1.transform.position = explosionPositions[i].position;
                particle1.transform.localScale = Vector3.one * Random.Range(explosionRadius.x,explosionRadius.y);

                Destroy(particle1,2.5f);
            }

            yield return null;
        }
    }

    /// <summary>
    /// The sound plays now and again at 1, 2, 3 and 4 seconds, five times in all. Invoke finds the
    /// method by its name string, so renaming PlayFallenRocksSound silently stops the repeats.
    /// </summary>
    void SpawnFallenRocks(){
        fallenRocksObject.SetActive(true);

        for (int i = 0; i < collidersToRemoveWhenFallingRocks.Length; i++)
        {
            collidersToRemoveWhenFallingRocks[i].enabled = false;
        }

        ScreenShake.Instance.Shake(6, .1f, ScreenShake.ShakeCurveType.ShakeCurve);
        PlayFallenRocksSound();
        Invoke("PlayFallenRocksSound", 1f);
        Invoke("PlayFallenRocksSound", 2f);
        Invoke("PlayFallenRocksSound", 3f);
        Invoke("PlayFallenRocksSound", 4f);
    }

    private void PlayFallenRocksSound(){
        // The sound is placed 16 units below the rock object's origin.
        SoundManager.Instance.PlayAudioOnLocation(fallenRockSound, fallenRocksObject.transform.position + new Vector3(0, -16, 0), fallenRockSoundVolume, 500f, 1f, AudioRolloffMode.Logarithmic);
    }

    void OnDrawGizmos()
    {
        // Loop through the array and draw each sphere
        for (int i = 0; i < withinRangeCheckers.Length; i++)
        {
            // Set the Gizmos color
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(withinRangeCheckers[i].transform.position, withinRangeCheckers[i].radius);    
        }
    }
}
