/*
 * Samples the surface under the player with a downward raycast, for footstep use. On a hit it
 * records the hit, the collider's tag and a texture, taken either from the strongest terrain layer
 * at the hit point or from a renderer's material, and it also records that material. The
 * properties keep their last values until a later hit overwrites them. Both casts are skipped
 * unless the player's motor reports stable ground.
 */
using UnityEngine;

internal class PlayerToFloorHandler
{
    private float maxDistance;
    private Transform playerTransform;

    public string _Tag { get; private set; }
    public Texture _Texture { get; private set; }
    public Material _Material { get; private set; }
    public RaycastHit _Hit { get; private set; }

    public PlayerToFloorHandler(Transform playerTransform, float maxDistance)
    {
        this.playerTransform = playerTransform;
        this.maxDistance = maxDistance;
    }

    public void PerformRayCast()
    {
        if (!PlayerData.instace.playerController.Motor.GroundingStatus.IsStableOnGround)
        {
            return;
        }

        Vector3 origin = playerTransform.position;
        Vector3 direction = -playerTransform.up;

        // maxDistance bounds the downward ray, and a miss changes nothing, so callers keep reading
        // the last recorded surface.
        if (Physics.Raycast(origin, direction, out RaycastHit hit, maxDistance))
        {
            _Hit = hit;
            _Tag = hit.collider.tag;

            if (hit.collider.TryGetComponent(out Terrain terrain))
            {
                _Texture = GetTerrainTexture(hit, terrain);
                FootStepsController.Instance?.Log("Terrain tex: " + _Texture?.name);
                // Returning here leaves _Material as it was, so on terrain it can still hold a
                // material from an earlier renderer hit.
                return;
            }

            if (hit.collider.TryGetComponent(out Renderer renderer))
            {
                // _MainTex is tried first, then _BaseMap, and when neither is set the earlier
                // _Texture stays.
                Texture texture = renderer.material.GetTexture("_MainTex");
                if (texture == null)
                {
                    texture = renderer.material.GetTexture("_BaseMap");
                }

                if (texture != null)
                {
                    _Texture = texture;
                    FootStepsController.Instance?.Log("Renderer tex: " + _Texture?.name);
                }

                _Material = renderer.material;
                FootStepsController.Instance?.Log("Renderer mat: " + _Material?.name);
            }
        }
    }

    public bool CheckIfBlocked()
    {
        if (!PlayerData.instace.playerController.Motor.GroundingStatus.IsStableOnGround)
        {
            return false;
        }

        Vector3 origin = playerTransform.position;
        Vector3 direction = playerTransform.forward;

        // Casts 22 units along the player's forward, and returns false both off stable ground and
        // on a miss.
        return Physics.Raycast(origin, direction, out RaycastHit hit, 22f) && hit.collider != null;
    }

    private int GetTopTerrainIndex(RaycastHit hit, Terrain terrain)
    {
        if (terrain == null || terrain.terrainData == null)
        {
            return -1;
        }

        if (terrain.terrainData.terrainLayers == null || terrain.terrainData.terrainLayers.Length == 0)
        {
            return -1;
        }

        // Convert hit point to normalized terrain coordinates
        Vector3 terrainLocalPos = hit.point - terrain.transform.position;
        // Maps the world hit point to 0..1 across the terrain size and then to alphamap cells; on
        // a 100-unit-wide terrain with a 512-wide alphamap, x = 25 gives 0.25 and cell 128, and
        // the clamp keeps points on the far edge inside the map.
        Vector3 normalizedPos = new Vector3(terrainLocalPos.x / terrain.terrainData.size.x, 0f, terrainLocalPos.z / terrain.terrainData.size.z);

        int mapX = Mathf.FloorToInt(normalizedPos.x * terrain.terrainData.alphamapWidth);
        int mapZ = Mathf.FloorToInt(normalizedPos.z * terrain.terrainData.alphamapHeight);

        mapX = Mathf.Clamp(mapX, 0, terrain.terrainData.alphamapWidth - 1);
        mapZ = Mathf.Clamp(mapZ, 0, terrain.terrainData.alphamapHeight - 1);

        // A single 1x1 cell is read, so the third dimension holds one weight per layer.
        float[,,] alphamaps = terrain.terrainData.GetAlphamaps(mapX, mapZ, 1, 1);
        int layerCount = alphamaps.GetLength(2);

        if (layerCount == 0)
        {
            return -1;
        }

        // Pick the layer with the strongest weight
        float maxWeight = 0f;
        // Starting at index 0 with weight 0 means a cell whose weights are all 0 still yields
        // layer 0, and ties keep the lower index because only a strictly greater weight replaces
        // it.
        int maxIndex = 0;
        for (int i = 0; i < layerCount; i++)
        {
            float weight = alphamaps[0, 0, i];
            if (weight > maxWeight)
            {
                maxWeight = weight;
                maxIndex = i;
            }
        }

        return maxIndex;
    }

    private Texture GetTerrainTexture(RaycastHit hit, Terrain terrain)
    {
        if (terrain == null || terrain.terrainData == null)
        {
            return null;
        }

        int layerIndex = GetTopTerrainIndex(hit, terrain);
        // The index is checked against terrainLayers because the alphamap's layer count is read
        // separately.
        if (layerIndex < 0 || layerIndex >= terrain.terrainData.terrainLayers.Length)
        {
            return null;
        }

        TerrainLayer layer = terrain.terrainData.terrainLayers[layerIndex];
        if (layer == null)
        {
            return null;
        }

        // diffuseTexture can be null, which the caller logs as an empty name.
        return layer.diffuseTexture;
    }
}
