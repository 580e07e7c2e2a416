/*
 * Base component for objects the player can interact with: it picks a hand viewmodel, outlines the
 * object and exposes virtual hooks for subclasses. Awake fills viewmodelIndex from the legacy
 * InteractViewmodel enum while it is still -1, and both Awake and Start rewrite deprecated enum
 * values. Outlining works by layers: OutlineInit caches the object's layer and each mesh's layer
 * once, SetOutline moves them to layer 13, and ResetOutline restores the cached layers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;

public abstract class Interactable : MonoBehaviour
{
    public const bool DISPLAY_DEBUG_ON_HUD = false;

    /// <summary>
    /// Legacy viewmodel choice; it only affects behaviour through the Awake fallback that converts
    /// it into viewmodelIndex.
    /// </summary>
    [SerializeField, EnumPrefixFilter(new string[] { "HIV_", "CIV_", "UIIV_", "RIIV_", "DCIV_", "POV_", "AXE_", "AV_Fire" }), ReadOnly, InfoBox("This option is disabled beacuse its the old system. It is kept for now to make old unnasigned viewmodels still work", EInfoBoxType.Normal)]
    protected Viewmodel InteractViewmodel = Viewmodel.DCIV_Grab;
    /// <summary>
    /// -1 means unassigned and triggers the lookup in Awake.
    /// </summary>
    [SerializeField, Viewmodel(ViewmodelCategory.HoldInteractViewmodel, ViewmodelCategory.ClickInteractViewmodel, ViewmodelCategory.UsableItemInteractViewmodel, ViewmodelCategory.ReusableItemInteractViewmodel, ViewmodelCategory.DyanmicClickInteractViewmodel, ViewmodelCategory.PickupableObjectViewmodel, ViewmodelCategory.AxeViewmodel, ViewmodelCategory.FireHandViewmodel, ViewmodelCategory.AnimationViewmodel)]
    public int viewmodelIndex = -1;

    public HandType interactHand;

    [HorizontalLine(2, color: EColor.Gray), Header("Interact")]
    public bool CanInteract = true;

    [SerializeField]
    private Vector3 originPos;

    [SerializeField]
    private float outlineSize = 1.05f;

    public bool canLockInteract = true;

    public MeshRenderer[] outlineMeshes;
    [HideInInspector] public bool resetOutlineOverride = false;
    private bool outlineInit = false;

    /// <summary>
    /// Layer that SetOutline moves outline meshes onto; ResetOutline moves them back.
    /// </summary>
    private int outlineLayer = 13;
    private int originalLayer;
    /// <summary>
    /// Original layer of each entry in outlineMeshes, in the same order; this holds because
    /// OutlineInit drops null entries before filling it.
    /// </summary>
    private List<int> outlineMeshLayersInts = new List<int>();
    [HideInInspector]
    public bool flipflopper;

    void Start()
    {
        if (!outlineInit)
        {
            OutlineInit();
        }

        // Only Start maps HIV_Grab and RAV_RightHandIdle, routing them through the CIV_Grab branch
        // below to end as DCIV_Grab; Awake has already run, so any index it looked up came from
        // the unmapped value.
        if (InteractViewmodel == Viewmodel.HIV_Grab || InteractViewmodel == Viewmodel.RAV_RightHandIdle)
        {
            InteractViewmodel = Viewmodel.DEPRICATED_CIV_Grab;
        }

        if (InteractViewmodel == Viewmodel.DEPRICATED_CIV_Grab)
        {
            Debug.Log("Interact Viewmodel of Interactable: " + gameObject.name + " is set to CIV_Grab, which is depricated. Setting viewmodel to DCIV_Grab", gameObject);
            InteractViewmodel = Viewmodel.DCIV_Grab;
        }

        if(InteractViewmodel == Viewmodel.DEPRICATED_CIV_Point)
        {
            Debug.Log("Interact Viewmodel of Interactable: " + gameObject.name + " is set to CIV_Point, which is depricated. Setting viewmodel to DCIV_Point", gameObject);
            InteractViewmodel = Viewmodel.DCIV_Point;
        }

        if(InteractViewmodel == Viewmodel.CIV_Slap)
        {
            Debug.Log("Interact Viewmodel of Interactable: " + gameObject.name + " is set to CIV_Slap, which is depricated. Setting viewmodel to DCIV_Slap", gameObject);
            InteractViewmodel = Viewmodel.DCIV_Slap;
        }

    }

    public virtual void Awake()
    {
        //temporary fallback
        if (viewmodelIndex == -1)
        {
            // Example: a prefab left at -1 with DCIV_Point gets whatever FindIndex returns for
            // DCIV_Point, and if that is also -1 the DCIV_Grab constant is used.
            Debug.LogWarning("Update GetType to use viewmodel index instead. If its a prefab update that too");
            viewmodelIndex = ViewmodelIndex.FindIndex(InteractViewmodel);
            if(viewmodelIndex == -1)
            {
                viewmodelIndex = ViewmodelIndex.GetViewmodelConstant(Viewmodel.DCIV_Grab);
            }
        }

        if (InteractViewmodel == Viewmodel.DEPRICATED_CIV_Grab)
        {
            Debug.Log("Interact Viewmodel of Interactable: " + gameObject.name + " is set to CIV_Grab, which is depricated. Setting viewmodel to DCIV_Grab", gameObject);
            InteractViewmodel = Viewmodel.DCIV_Grab;
        }

        if (InteractViewmodel == Viewmodel.DEPRICATED_CIV_Point)
        {
            Debug.Log("Interact Viewmodel of Interactable: " + gameObject.name + " is set to CIV_Point, which is depricated. Setting viewmodel to DCIV_Point", gameObject);
            InteractViewmodel = Viewmodel.DCIV_Point;
        }

        if (InteractViewmodel == Viewmodel.CIV_Slap)
        {
            Debug.Log("Interact Viewmodel of Interactable: " + gameObject.name + " is set to CIV_Slap, which is depricated. Setting viewmodel to DCIV_Slap", gameObject);
            InteractViewmodel = Viewmodel.DCIV_Slap;
        }
    }

    /// <summary>
    /// Runs once per instance, since every caller checks outlineInit first; compacting the array
    /// here keeps its indices aligned with outlineMeshLayersInts.
    /// </summary>
    private void OutlineInit()
    {
        outlineInit = true;
        originalLayer = gameObject.layer;

        //get rid of empty slots
        outlineMeshes = outlineMeshes.Where(mesh => mesh != null).ToArray();

        for (int i = 0; i < outlineMeshes.Length; i++)
        {
            outlineMeshLayersInts.Add(outlineMeshes[i].gameObject.layer);
        }
    }

    public virtual void ActivateOutline()
    {
        SetOutline(outlineSize);
    }

    public bool HasOutline() {
        if (outlineMeshes.Length != 0) return true;
        return false;
    }

    public void ResetOutline()
    {
        // resetOutlineOverride lets a caller keep the outline on; ResetOutline then changes
        // nothing.
        if (resetOutlineOverride) return;
        if (!outlineInit)
        {
            OutlineInit();
        }

        // originalLayer is captured in OutlineInit.
        gameObject.layer = originalLayer;
        for (int i = 0; i < outlineMeshes.Length; i++)
        {
            // Skips meshes destroyed after init while keeping indices aligned with the layer list.
            if (outlineMeshes[i] != null)
            {
                outlineMeshes[i].gameObject.layer = outlineMeshLayersInts[i];
            }
        }
    }

    public virtual void ToggleCanInteract()
    {
        CanInteract = !CanInteract;
    }
    public virtual void SetCanInteract(bool state)
    {
        CanInteract = state;
    }

    public Vector3 GetOriginPos()
    {
        // originPos is local to this transform; e.g. an unrotated, unscaled object at (0,1,0) with
        // originPos (0,0.5,0) returns (0,1.5,0).
        return transform.TransformPoint(originPos);
    }

    public virtual int GetKeyNum()
    {
        return 0;
    }

    private void SetOutline(float size)
    {
        // A null array puts the root object on the outline layer instead; an empty one changes
        // nothing.
        if (outlineMeshes != null)
        {
            if (!outlineInit)
            {
                OutlineInit();
            }

            for (int i = 0; i < outlineMeshes.Length; i++)
            {
                if (outlineMeshes[i] != null)
                {
                    outlineMeshes[i].gameObject.layer = outlineLayer;
                }
            }
        }
        else
        {
            gameObject.layer = outlineLayer;
        }
    }

    public void InitializeOutline()
    {
        // Swaps in outline materials from InteractController only before the first OutlineInit.
        // Once Start, ActivateOutline or ResetOutline has run OutlineInit, this does nothing, so
        // it must be called earlier to get the materials.
        if (!outlineInit && outlineMeshes != null)
        {
            foreach (MeshRenderer mesh in outlineMeshes)
            {
                if(mesh != null)
                mesh.materials = InteractController.Instance.GetOutlineMat(mesh.materials);
            }
            OutlineInit();
        }
    }
    public virtual int GetViewmodel()
    {
        return viewmodelIndex;
    }
    public virtual bool IsLocked()
    {
        return false;
    }

    public virtual void LockedInteract()
    {
    }

    private static void DisplayInteraction(Interactable interactible)
    {
    }

    public virtual void Interact()
    {
    }

    protected void OnDrawGizmosSelected()
    {
        // Draws a yellow line from the pivot to the origin point and a small magenta cube at that
        // point.
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(GetOriginPos(), transform.position);
        Gizmos.color = Color.magenta;
        Gizmos.DrawCube(GetOriginPos(), Vector3.one * 0.075f);
    }
}
