/*
 * Holds the player's shared state: a static reference to the first instance, plus public flags
 * that other scripts read and set for movement, swimming, pausing, seating and what the player may
 * do. Awake registers the instance and caches the main camera transform. When no point light is
 * assigned, it searches the player controller's child Lights for one named "Player Point Light"
 * and records that light's starting intensity. It also finds a HandMenuController in the scene if
 * none is set. The static velocity and seat members can be used without an instance.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerData : MonoBehaviour
{
    public static PlayerData instace;

    // --- SCRAP ---
    public bool canSeeHeart = true;
    //-------------

    public Transform playerTransform;
    public Vector3 lastPlayerMovement = default;
    public float timeSinceLastPortal = default;
    public int framesSinceLastPortal = 0;
    public GameObject lastPortalUsed;
    public GameObject playerPointLight;
    public GameObject playerCandleLight;
    public Transform playerCameraTransform;
    public HandMenuController handMenuController;

    public bool isMoving = false;
    public bool isSwimming = false;
    public bool disableHeart = false;
    public bool disableMoveInputs = false;
    public bool forceCrouch = false; //** now proccesed in PlayerController **//
    public bool isPaused = false;
    public bool isMirrored;
    public bool cameraDecoupled;

    public bool canMove = true;
    public bool canHandMenu = true;
    public bool canRotate = true;
    public bool canRotateCamera = true;
    public bool canInteract = true;
    public bool lookingAtInteractable;
    public bool rotateCameraWithPhysics = true;
    public PlayerController playerController => PlayerController.Instance;

    public static Vector3 CharacterMotorVelocity;

    /// <summary>
    /// True whenever CurrentSeat holds a seat, so setting CurrentSeat back to null is what ends
    /// seated state.
    /// </summary>
    public static bool isInSeat => CurrentSeat != null;

    public float DefaultLightIntensity { get; private set; }
    /// <summary>
    /// Falls back to the main camera's transform when the field holds no reference.
    /// </summary>
    public Transform GetPlayerCameraTransform => playerCameraTransform ?? Camera.main.transform;

    public static UboatSeat CurrentSeat;

    [HideInInspector] public BonusOrientationMethod defaultOrientationMethod;

    public bool Noclip;

    void Awake()
    {
        if (instace != null)
        {
            Destroy(this);
        }
        else
        {
            instace = this;
        }
        playerCameraTransform = Camera.main.transform;  

        // The search runs only when no light is assigned and PlayerController.Instance exists; the
        // first child Light whose name matches exactly is taken.
        if (playerPointLight == null && playerController != null)
        {
            foreach (var item in playerController.gameObject.GetComponentsInChildren<Light>())
            {
                if (item.name == "Player Point Light")
                {
                    playerPointLight = item.gameObject;
                    break;
                }
            }
        }
        // Without a light, DefaultLightIntensity keeps its default of 0.
        if (playerPointLight != null)
        {
            DefaultLightIntensity = playerPointLight.GetComponent<Light>().intensity;
        }

        if(handMenuController == null)
        {
            handMenuController = FindObjectOfType<HandMenuController>();
            if(handMenuController == null)
            {
                Debug.LogError("No HandMenuController found in scene");
            }
        }
    }
    public void SetCanSeeHeart(bool value)
    {
        canSeeHeart = value;
    }

    public void SetDisableHeart(bool value)
    {
        Debug.Log("Disable heart should now be " + value, this);
        disableHeart = value;
    }

    /// <summary>
    /// Reads only the candle object's own active flag, not whether its parents are active.
    /// </summary>
    public bool HasCandle => playerCandleLight.activeSelf;

    public void SetCandleLight(bool value)
    {
        if(playerCandleLight != null)
            playerCandleLight.SetActive(value);
        else
            Debug.LogError("SetCandleLight is null " + this);
    }

    /// <summary>
    /// Compares the speed of the static CharacterMotorVelocity with the threshold. For example, a
    /// velocity of (0.06, 0, 0.08) has magnitude 0.1, which is not above the default 0.1, so this
    /// returns false.
    /// </summary>
    public static bool IsPlayerMoving(float treshold = 0.1f)
    {
        return CharacterMotorVelocity.magnitude > treshold;
    }
}
