/*
 * While the player is on the bridge, checks every frame whether the player camera is below an
 * animated water surface and switches the scene between above-water and underwater states. The
 * surface height is yLevel plus a sine wave computed on the CPU from parameters read back from the
 * water material. Every check reapplies its state: it sets the water mesh rotation and the sign of
 * the material's displacement, resizes the underwater volume and swaps two object groups. The
 * ambiance changes only when the state actually flips, with PlayerData.canSeeHeart recording the
 * previous state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnderwaterController : MonoBehaviour
{
    [SerializeField] private float yLevel;

    [SerializeField] private GameObject waterFx;
    [SerializeField] private GameObject underwaterVolume;

    [SerializeField] private GameObject[] objectsToEnable;
    [SerializeField] private GameObject[] objectsToDisableWhenUnderwater;

    [SerializeField] private float testingvariable;
    [SerializeField] private float testingScale;
    [SerializeField] private int samples;
    [SerializeField] private int amountToDebug;
    [SerializeField] private float distanceToDebug;

    private float waterDisplacement;

    private float displacementSpeed;
    private float displacementTiling;
    private float displacementFinalMultiplier;

    private Material waterMaterial;

    private bool isInTrigger;

    private bool isOnBridge;

    private bool wasUnderwater;

    public bool OnBridge { get => isOnBridge; }

    [SerializeField] private GameObject isOnBridgeChecker;

    void Awake()
    {
        // .material returns this renderer's own material instance, so the SetFloat calls below
        // change only this water mesh and not the shared asset.
        waterMaterial = waterFx.GetComponent<MeshRenderer>().material;
        // The starting displacement is kept so that Underwater and NotUnderwater can write its
        // negative or positive value.
        waterDisplacement = waterMaterial.GetFloat("_Displacement");

        displacementSpeed = waterMaterial.GetFloat("_DisplacementSpeed");
        displacementTiling = waterMaterial.GetFloat("_DisplacementTiling");
        displacementFinalMultiplier = waterMaterial.GetFloat("_FinalMultiplier");
    }

    public void EnterBridge()
    {
        // Setting isOnBridge is what makes Update run the underwater check each frame.
        isOnBridge = true;

        PlayerData.instace.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;

        LoadObjects();

        EnterBridgeArea();
    }

    public void ExitBridge()
    {
        isOnBridge = false;
        PlayerData.instace.playerController.BonusOrientationMethod = BonusOrientationMethod.TowardsGravity;
    }

    void Update()
    {
        if (isOnBridge)
        {
            UnderwaterCheck();
        }
    }

    public void EnterBridgeArea()
    {
        // Fixed wave parameters for the bridge area replace the values read in Awake and are
        // pushed into the material, where DisplacementAtPoint reads them back.
        displacementSpeed = 0.115f;
        displacementTiling = 0.05f;

        displacementFinalMultiplier = 2f;

        waterMaterial.SetFloat("_DisplacementSpeed", displacementSpeed);
        waterMaterial.SetFloat("_DisplacementTiling", displacementTiling);
        waterMaterial.SetFloat("_FinalMultiplier", displacementFinalMultiplier);
    }

    Vector3[] lastPoints;
    [ContextMenu("Debug 100")]
    public void Debug100()
    {
        // Samples amountToDebug points along x from -500, spaced distanceToDebug / amountToDebug
        // apart at z 679; for example, 100 points over 200 units gives a 2-unit step. Each value
        // is logged and stored in lastPoints with yLevel added.
        lastPoints = new Vector3[amountToDebug];
        for (int i = 0; i < amountToDebug; i++)
        {
            float displacement = DisplacementAtPoint(new Vector3(-500 + distanceToDebug / amountToDebug * i, 0, 679));
            Debug.Log(i + ": " + displacement);

            lastPoints[i] = new Vector3(-500 + distanceToDebug / amountToDebug * i, displacement + yLevel, 679);
        }
    }

    //Dejo el while por si en el futuro necesitara smooth pero para evitar overhead se puede cambiar a la opcion que funcionaba en yield return null
    private System.Collections.IEnumerator UpdateUnderwaterCheck()
    {
        while (isInTrigger)
        {
            UnderwaterCheck();
            yield return null;
        }
    }

    private void UnderwaterCheck()
    {
        float adjustment = 0;

        if (wasUnderwater)
        {
            adjustment = 0f;
        }

        // The camera counts as underwater when its y is below yLevel plus the wave height at its
        // own x and z; for example, yLevel 0 and a wave of 0.3 put the surface at 0.3.
        if (PlayerData.instace.playerCameraTransform.transform.position.y < (yLevel + DisplacementAtPoint(PlayerData.instace.playerCameraTransform.position) + adjustment))
        {
            Underwater();
        }
        else
        {
            NotUnderwater();
        }
    }


    private void Underwater()
    {
        // Runs on every frame the camera is below the surface, so these settings are reapplied
        // each frame and not only on entry.
        waterFx.transform.eulerAngles = new Vector3(180, 0, 0);
        waterMaterial.SetFloat("_Displacement", -waterDisplacement);

        underwaterVolume.transform.localScale = new Vector3(300, 60, 60);

        wasUnderwater = true;

        // canSeeHeart acts as the previous state: the underwater ambiance starts only when it was
        // still true, which is on the first underwater frame.
        if (PlayerData.instace.canSeeHeart == true)
        {
            AmbianceController.Instance.StartAmbiance(AmbianceZone.Main_Underwater, true);
        }

        PlayerData.instace.canSeeHeart = false;
        UnloadWaterObject();
    }

    private void NotUnderwater()
    {
        waterFx.transform.eulerAngles = new Vector3(0, 0, 0);
        waterMaterial.SetFloat("_Displacement", waterDisplacement);

        underwaterVolume.transform.localScale = new Vector3(1, 1, 1);

        wasUnderwater = false;

        // Same edge check in reverse: the docks ambiance starts only on the first frame back above
        // the surface.
        if (PlayerData.instace.canSeeHeart == false)
        {
            AmbianceController.Instance.StartAmbiance(AmbianceZone.Main_Docks, true);
        }

        PlayerData.instace.canSeeHeart = true;
        LoadWaterObject();
    }

    private float DisplacementAtPoint(Vector3 position)
    {
        // _CustomTime is set to -Time.time on every sample, the same -Time.time used in the sine
        // below.
        waterMaterial.SetFloat("_CustomTime", -Time.time);

        // Abs undoes the sign flip that Underwater writes to _Displacement, so the wave amplitude
        // is the same from above and below.
        float displacement = Mathf.Abs(waterMaterial.GetFloat("_Displacement"));

        displacementFinalMultiplier = waterMaterial.GetFloat("_FinalMultiplier");
        displacementSpeed = waterMaterial.GetFloat("_DisplacementSpeed");
        displacementTiling = waterMaterial.GetFloat("_DisplacementTiling");

        // Dividing by 1 / speed equals multiplying by speed: with the bridge speed 0.115, displace
        // swings between -0.115 and 0.115 over time.
        float division = 1 / displacementSpeed;
        float displace = Mathf.Sin(-Time.time) / division;

        float cuenta = Mathf.Sin(position.x * displacementTiling) * displace * displacement;
        // The x term is added inside the outer sine, so the result stays within -1 to 1 before the
        // final multiplier. With the bridge multiplier of 2, the surface never moves more than 2
        // units from yLevel.
        float simular = Mathf.Sin((Mathf.Sin(position.z * displacementTiling) * displace) * displacement + cuenta);

        return simular * displacementFinalMultiplier;
    }

    private void LoadObjects()
    {
        for (int i = 0; i < objectsToEnable.Length; i++)
        {
            objectsToEnable[i].SetActive(true);
        }
    }

    private void UnloadWaterObject()
    {
        for (int i = 0; i < objectsToDisableWhenUnderwater.Length; i++)
        {
            objectsToDisableWhenUnderwater[i].SetActive(false);
        }
        for (int i = 0; i < objectsToEnable.Length; i++)
        {
            objectsToEnable[i].SetActive(true);
        }
    }

    /// <summary>
    /// Above water, objectsToEnable are hidden again, so the objects EnterBridge turned on stay
    /// visible only until a check finds the camera above the surface.
    /// </summary>
    private void LoadWaterObject()
    {
        for (int i = 0; i < objectsToDisableWhenUnderwater.Length; i++)
        {
            objectsToDisableWhenUnderwater[i].SetActive(true);
        }
        for (int i = 0; i < objectsToEnable.Length; i++)
        {
            objectsToEnable[i].SetActive(false);
        }
    }

}
