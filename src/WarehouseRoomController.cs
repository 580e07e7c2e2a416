/*
 * Drives a scripted approach to a valve. Once the player comes within startDistance, it widens the
 * camera's field of view every frame as they get closer and shakes the screen. It also turns the
 * view toward a point below the valve and locks camera control, and starts film grain and a
 * looping sound once. When valveTransform is null, for example because the valve object was
 * destroyed, camera control and field of view are restored. At that point, once only, the first
 * maze is swapped for the second, the portal and container appear, the light is hidden, and the
 * grain and sound stop.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class WarehouseRoomController : MonoBehaviour
{
    [SerializeField] private Transform valveTransform;

    [SerializeField] private float startFOV = 60;
    [SerializeField] private float targetFOV = 150;

    [SerializeField] private float startDistance = 10;
    [SerializeField] private float targetDistance = 1;

    [SerializeField] private GameObject firstWarehouseMaze;
    [SerializeField] private GameObject secondWarehouseMaze;
    [SerializeField] private GameObject portal;

    [SerializeField] private GameObject container;

    [SerializeField] private GameObject lightObj;
    
    [SerializeField] private bool lerp;
    [SerializeField] public Volume renderingVolume;
    FilmGrain filmgrain;

    private bool cursedHasActivated;
    [SerializeField] private AudioClip cursedSound;
    
    // Start is called before the first frame update
    void Start()
    {
        
        // The Film Grain override is fetched once, so CursedEffect and the warehouse swap can set
        // its intensity later.
        renderingVolume.profile.TryGet(out filmgrain);

        portal.SetActive(false);
        container.SetActive(false);
    }

    private bool hasEnabled;

    // Update is called once per frame
    void Update()
    {
        float dist = 0;
        if (valveTransform != null)
        {
            dist = Vector3.Distance(PlayerData.instace.playerTransform.position, valveTransform.position);
        }

        // hasEnabled latches: after the first approach the effect stays on even if the player
        // walks back out of range.
        if (dist < startDistance && !hasEnabled)
        {
            hasEnabled = true;
        }
        
        if (hasEnabled && valveTransform != null)
        {
            Camera camera = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
            // t is dist / startDistance, clamped to 0..1 by Lerp. For example, dist 5 with
            // startDistance 10 gives t 0.5.
            float t = Mathf.Lerp(0f, 1f, (dist / (startDistance)));
            if (lerp)
            {
                // Linear blend. With the defaults, t 0.5 gives 60 + (150 - 60) * 0.5 = 105.
                camera.fieldOfView = Mathf.Lerp(startFOV, targetFOV, 1 - t);
            }
            else
            {
                // Geometric blend. With the defaults, t 0.5 gives sqrt(60 * 150), about 94.9, so
                // the field of view stays below the linear form between the two ends.
                camera.fieldOfView = Mathf.Pow(startFOV, t) * Mathf.Pow(targetFOV, 1 - t);
            }
            CursedEffect();
            ScreenShake.Instance.Shake(0.05f, 0.05f, ScreenShake.ShakeCurveType.ShakeCurve);

            PlayerData.instace.canRotate = false;
            // The view is aimed 2.25 units below the valve's position.
            Vector3 dirToValve = (valveTransform.position - Vector3.up * 2.25f) - PlayerData.instace.playerTransform.position;
            PlayerData.instace.playerTransform.GetComponent<PlayerController>().SetCameraForward(dirToValve.normalized);
            PlayerData.instace.playerTransform.GetComponent<PlayerController>().DisableCameraMovement();
        }
        else if(valveTransform == null)
        {
            Camera camera = PlayerData.instace.playerCameraTransform.GetComponent<Camera>();
            PlayerData.instace.canRotate = true;
            PlayerData.instace.playerTransform.GetComponent<PlayerController>().EnableCameraMovement();
            camera.fieldOfView = startFOV;
        }

        // hasSwitchedWarehouses limits the maze swap, portal, container and effect shutdown to a
        // single run.
        if (valveTransform == null && !hasSwitchedWarehouses)
        {
            SoundManager.Instance.RemoveLoopingSound(cursedSound);
            filmgrain.intensity.value = 0f;
            hasSwitchedWarehouses = true;
            firstWarehouseMaze.SetActive(false);
            secondWarehouseMaze.SetActive(true);
            portal.SetActive(true);
            
            container.SetActive(true);
            lightObj.SetActive(false);
            
            container.GetComponent<Container>().UpdateColor();
        }
    }

    void CursedEffect()
    {
        if (!cursedHasActivated)
        {
            filmgrain.intensity.value = 1f;
            SoundManager.Instance.PlayGlobalLoopingSound(cursedSound, 1f);
            cursedHasActivated = true;
            Debug.Log("OOOOOH SCARY SOUND");
        }
    }

    private bool hasSwitchedWarehouses;

    /// <summary>
    /// Shows the activation radius around the valve in the editor while this object is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (valveTransform == null)
            return;
        
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(valveTransform.position, startDistance);
    }
}
