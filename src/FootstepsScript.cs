/*
 * Plays footstep sounds and records a noise level for the player, raycasting along the current
 * gravity each frame to find the floor. The hit's material, tag or top terrain texture selects a
 * FloorParams entry, and the player's state selects a MoveParams entry. Together they set volume,
 * noise and the delay before the next step. A coroutine flag spaces steps by the move type's
 * interval, alternating left and right offsets and notifying the viewmodel bob, and
 * SetCanPlayFootsteps pauses all of it.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(NoiseScript))]
public class FootstepsScript : MonoBehaviour
{
    [SerializeField] private float masterVolume;
    [SerializeField] private float masterNoise;

    [SerializeField] private FloorParams[] floorParamsArray;
    [SerializeField] private PlayerController player;
    [SerializeField] private MoveParams[] moveTypeParamsArray;
    [SerializeField] private float maxDistanceToGround = 1f;
    [SerializeField] private float footstepOffsetMultipler = 0.3f;

    [SerializeField][Range(-3, 3)] private float pitchLowerBound = 0.8f;
    [SerializeField][Range(-3, 3)] private float pitchUpperBound = 1.25f;

    private bool footstepTimerActive = false;
    private bool rightFootDown = false;
    private bool canPlayFootsteps = true;

    public UnityEvent OnPlaySound;

    /// <summary>
    /// A coroutine cut off by deactivation never clears footstepTimerActive; resetting it here
    /// keeps footsteps from staying silent.
    /// </summary>
    private void OnEnable()
    {
        StopAllCoroutines();
        footstepTimerActive = false;
    }

    /// <summary>
    /// While the flag is set, Update plays no step, so steps are at least intervalTime seconds
    /// apart.
    /// </summary>
    private IEnumerator FootstepTimer(float intervalTime)
    {
        footstepTimerActive = true;
        yield return new WaitForSeconds(intervalTime);
        footstepTimerActive = false;
    }
    
    private void OnDrawGizmos() {
        Gizmos.DrawRay(transform.position, -transform.up * maxDistanceToGround);
    }

    public void SetCanPlayFootsteps(bool value) => canPlayFootsteps = value;


    private void Update()
    {
        if (!canPlayFootsteps)
            return;

        // Runs before the floor check every frame, so moveTypeParamsArray needs exactly one entry
        // for every MoveType, Still included, or Single throws.
        var moveTypeParams = GetMoveTypeParams();

        CheckFloor(out var hitOrNull, out var textureOrNull, out var tagOrNull, out var materialOrNull);
        // Only checks that the nullable hit has a value.
        if (hitOrNull is var hit && hit != null)
        {
            var floorParams = GetFloorParams(hit.Value, textureOrNull, tagOrNull, materialOrNull);

            if (!footstepTimerActive && moveTypeParams.moveType != MoveType.Still)
            {
                // Entries without sounds still report noise.
                if (floorParams.sounds != null)
                    PlaySound(floorParams, moveTypeParams);

                // Noise is written only on step frames, so the last value stays in place while
                // standing still or between steps.
                TriggerNoise(floorParams, moveTypeParams);
            }
        }
    }

    private MoveParams GetMoveTypeParams()
    {
        var moveType = GetMoveType();
        // Single throws when no entry or more than one entry has this move type.
        return moveTypeParamsArray.Single(e => e.moveType == moveType);
    }

    private MoveType GetMoveType()
    {
        // The order of checks gives Still priority, then Crouch, then Run, then Walk.
        if (!player.isMoving)
            return MoveType.Still;

        if (player.isCrouching)
            return MoveType.Crouch;

        if (player.ShouldRun)
            return MoveType.Run;

        return MoveType.Walk;
    }

    private void CheckFloor(out RaycastHit? hitOrNull, out Texture textureOrNull, out string tagOrNull, out Material materialOrNull)
    {
        Vector3 gravity = PlayerData.instace.playerController.Gravity; // Get current gravity direction

        Vector3 gravityDir = gravity.normalized;

        // Start ray slightly above the player in negative gravity direction
        Vector3 rayOrigin = transform.position - (gravityDir * 0.8f);
        // The cast length counts from the raised origin, so the default 1 unit reaches about 0.2
        // past the transform.
        Ray ray = new Ray(rayOrigin, gravityDir);

        tagOrNull = null;
        hitOrNull = null;
        textureOrNull = null;
        materialOrNull = null;

        if (Physics.Raycast(ray, out RaycastHit hit, maxDistanceToGround))
        {
            hitOrNull = hit;
            // sharedMaterial is compared by reference against the materials listed in FloorParams.
            if (hit.collider.TryGetComponent(out Renderer floorRenderer)) materialOrNull = floorRenderer.sharedMaterial;

            if (hit.collider.TryGetComponent(out Terrain terrain) && terrain != null)
            {
                textureOrNull = GetTexture(hit, terrain);
            }

            tagOrNull = hit.collider.tag;
        }
    }

    private int GetTopTerrainIndex(RaycastHit hit, Terrain terrain)
    {
        // Converts the hit into fractions of terrain size and then into alphamap cells: 25 units
        // into a 100-unit terrain with a 512-wide alphamap gives column 128.
        Vector3 alphamapCoods = hit.point - terrain.transform.position;
        Vector3 terrainCoods = new Vector3(alphamapCoods.x / terrain.terrainData.size.x, 0f, alphamapCoods.z / terrain.terrainData.size.z);
        int mapX = Mathf.FloorToInt(terrainCoods.x * terrain.terrainData.alphamapWidth);
        int mapZ = Mathf.FloorToInt(terrainCoods.z * terrain.terrainData.alphamapHeight);

        // Reads one cell, so the array is 1 × 1 × layer count and Length equals the number of
        // layers.
        var alphaMap = terrain.terrainData.GetAlphamaps(mapX, mapZ, 1, 1);

        float[] textureWeights = new float[alphaMap.Length];
        for (int i = 0; i < alphaMap.Length; i++)
        {
            textureWeights[i] = alphaMap[0, 0, i];
        }

        // On equal weights the lowest layer index wins.
        return System.Array.IndexOf(textureWeights, textureWeights.Max());
    }

    private Texture GetTexture(RaycastHit hit, Terrain terrain)
    {
        int topIndex = GetTopTerrainIndex(hit, terrain);

        return terrain.terrainData.terrainLayers[topIndex].diffuseTexture;
    }

    private FloorParams GetFloorParams(
        RaycastHit hit,
        Texture textureOrNull, string tagOrNull, Material materialOrNull)
    {
        // Tried in order material, tag, texture; the first test matched by exactly one entry wins,
        // and zero or several matches throw inside Single and are swallowed. If none succeeds, the
        // default struct has null sounds and zero factors, so no sound plays and noise is 0.
        System.Func<FloorParams, bool>[] arr = {
        e => e.materials.Contains(materialOrNull),
        e => e.tag == tagOrNull,
        e => e.textures.Contains(textureOrNull)
        };

        foreach (var pred in arr)
        {
            try
            {
                return floorParamsArray.Single(pred);
            }
            catch { }
        }

        return default;
    }

    private void PlaySound(FloorParams floorParams, MoveParams moveParams)
    {
        // Returning here starts no timer, so these checks repeat every frame until they pass.
        if (!PlayerData.instace.canMove)
            return;

        if (!PlayerData.instace.playerController.Motor.GroundingStatus.FoundAnyGround)
            return;

        OnPlaySound.Invoke();

        // The offset uses the current foot before the flip, so the viewbob call below gets the
        // opposite hand from the side just played.
        var footstepOffset = rightFootDown
            ? (transform.forward + transform.right) * footstepOffsetMultipler
            : (transform.forward - transform.right) * footstepOffsetMultipler;
        rightFootDown = !rightFootDown;

        GrabsiumViewmodelController.Instance.viewbob.AddFootstepOffset(rightFootDown ? HandType.Right : HandType.Left);

        var sound = floorParams.sounds[Random.Range(0, floorParams.sounds.Length)];
        var soundPosition = transform.position + footstepOffset;
        // Factors multiply: floor 0.5, move 0.8 and master 1 give volume 0.4.
        var volume = floorParams.volumeFactor * moveParams.volumeFactor * masterVolume;

        SoundManager.Instance.PlayRandomPitchedAudioOnLocation(
            sound, soundPosition, volume, pitchLowerBound, pitchUpperBound,
            500, 1f,
            AudioRolloffMode.Logarithmic);

        // The timer starts only after a sound has played.
        StartCoroutine(FootstepTimer(moveParams.interval));
    }

    private void TriggerNoise(FloorParams floorParams, MoveParams moveParams)
    {
        // Keyed by this object, so each step overwrites its previous noise level.
        NoiseScript.noiseLevels[gameObject] = floorParams.noiseFactor * moveParams.noiseFactor;
    }

    [System.Serializable]
    private struct FloorParams
    {
        public string tag;
        public Material[] materials;
        public Texture[] textures;
        public AudioClip[] sounds;
        public float volumeFactor;
        public float noiseFactor;
    }

    private enum FloorType
    {
        Texture,
        Tag,
        None
    }

    [System.Serializable]
    private struct MoveParams
    {
        public MoveType moveType;
        public float interval;
        public float volumeFactor;
        public float noiseFactor;
    }

    private enum MoveType
    {
        Still,
        Crouch,
        Walk,
        Run
    }
}
