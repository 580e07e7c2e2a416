/*
 * Drives a first-person viewmodel made of two hand Animators, swapping each hand's
 * RuntimeAnimatorController to match an OldViewmodel value and setting hover, point, push and
 * interact parameters on them. Every lookup goes through GetViewmodelController, which maps a
 * viewmodel to its controller asset and to the right or left hand. An interaction runs in order:
 * StartInteract fires a trigger and sets waitForInteract, AnimInteractEvent marks holding and may
 * request a key item viewmodel, and InteractDelayComplete clears the wait. Switches and hover
 * changes requested during the wait are stored and applied in InteractDelayComplete, with switches
 * sliding the RectTransform back into place through DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class ViewmodelHandler : MonoBehaviour
{
    /// <summary>
    /// Set by the first handler to wake; later ones log errors and leave it unchanged.
    /// </summary>
    public static ViewmodelHandler Instance;

    public GameObject leftHand;
    public GameObject rightHand;
    [SerializeField] ViewmodelController[] viewmodelControllers;

    Animator animR;
    public Animator animL;
    /// <summary>
    /// The viewmodel whose hover, point or push state is currently shown; switches and hover
    /// updates replace it.
    /// </summary>
    [HideInInspector] public OldViewmodel currentViewmodel;

    [HideInInspector] public bool SwimmingViewmodel;

    RectTransform rectTransform;
    Vector3 viewmodelSwitchOffset;

    bool waitForInteract;

    bool interactKeyItem;
    OldViewmodel keyItemViewmodel;

    /// <summary>
    /// Pending switch stored by SwitchToViewmodelAfterAnim and applied by InteractDelayComplete.
    /// </summary>
    bool switchWeaponAfterAnim;
    OldViewmodel afterAnimSwitch;

    /// <summary>
    /// Hover request captured while a switch is pending, replayed through UpdateHoverState once the
    /// switch has been applied.
    /// </summary>
    bool hoverAfterWeaponSwitch;
    OldViewmodel hoverAfterWeaponViewmodel;
    bool hoverAfterWeaponvalue;

    Interactable currentInteractObj;
    public bool holding;

    public bool isWaitingForInteract => waitForInteract;

    private void Awake()
    {
        animR = rightHand.GetComponent<Animator>();
        animL = leftHand.GetComponent<Animator>();
        rectTransform = GetComponent<RectTransform>();
        // Both hands start on their plain hand controllers; this runs before the duplicate check,
        // so a duplicate handler still sets up its own animators.
        animR.runtimeAnimatorController = GetAnimController(OldViewmodel.HandR);
        animL.runtimeAnimatorController = GetAnimController(OldViewmodel.HandL);

        //Duplicate instance holder
        if (Instance != null)
        {
            Debug.LogError("MORE THAN ONE ViewmodelHandler IN THE SCENE");
            foreach(Object obj in FindObjectsOfType(typeof(ViewmodelHandler)))
            {
                Debug.LogError(obj.name + " Has viewmodel handler", obj);
            }

            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Sets hover on the current viewmodel, with PointR and HandRBothPush using their own
    /// right-hand bools instead of Hover. While a switch is pending the request is stored, and once
    /// one is stored later calls are ignored until it is replayed.
    /// </summary>
    public void ChangeHoverState(bool state)
    {
        if (SwimmingViewmodel) return;
        if (switchWeaponAfterAnim)
        {
            hoverAfterWeaponSwitch = true;
            hoverAfterWeaponViewmodel = currentViewmodel;
            hoverAfterWeaponvalue = state;
            return;
        }
        if (hoverAfterWeaponSwitch) return;
        TurnOffOpositeHover(currentViewmodel);
        if (currentViewmodel == OldViewmodel.PointR)
        {
            animR.SetBool("Point", state);
            return;
        }
        if (currentViewmodel == OldViewmodel.HandRBothPush)
        {
            animR.SetBool("PushHover", state);
            return;
        }
        GetAnimator(currentViewmodel).SetBool("Hover", state);
    }
    /// <summary>
    /// Clears Hover on the hand the given viewmodel does not use, so only one hand shows a hover
    /// pose.
    /// </summary>
    void TurnOffOpositeHover(OldViewmodel viewmodel)
    {
        Animator thisAnimator = GetAnimator(viewmodel);
        if (animR != thisAnimator)
        {
            animR.SetBool("Hover", false);
        }else{
            animL.SetBool("Hover", false);
        }
    }
    public void UpdateHoverState(bool state, OldViewmodel viewmodel)
    {
        if (SwimmingViewmodel) return;

        //If animator does not have parameter update animator controller
        if (!HasParameter("Hover", viewmodel))
        {
            // A viewmodel whose animator lacks a Hover parameter is first reset to its hand's
            // plain controller before any bool is set.
            GetAnimator(viewmodel).runtimeAnimatorController
             = GetAnimController(GetViewmodelController(viewmodel).rightHand ? OldViewmodel.HandR : OldViewmodel.HandL);
        }

        if (switchWeaponAfterAnim)
        {
            hoverAfterWeaponSwitch = true;
            hoverAfterWeaponViewmodel = viewmodel;
            hoverAfterWeaponvalue = state;
            return;
        }
        if (hoverAfterWeaponSwitch) return;
        TurnOffOpositeHover(viewmodel);
        // When the viewmodel changes, the previous one's special bool is turned off on the right
        // hand so it does not stay raised.
        if (currentViewmodel == OldViewmodel.PointR && viewmodel != OldViewmodel.PointR)
        {
            animR.SetBool("Point", false);
        }else if (currentViewmodel == OldViewmodel.HandR && viewmodel != OldViewmodel.HandR)
        {
            animR.SetBool("Hover", false);
        }else if(currentViewmodel == OldViewmodel.HandRBothPush && viewmodel != OldViewmodel.HandRBothPush)
        {
            animR.SetBool("PushHover", false);
        }
        if (viewmodel == OldViewmodel.PointR)
        {
            animR.SetBool("Point", state);
        }else if (viewmodel == OldViewmodel.HandRBothPush)
        {
            animR.SetBool("PushHover", state);
        }
        else
        {
            GetAnimator(viewmodel).SetBool("Hover", state);
        }
        // Updating currentViewmodel here also changes which viewmodel later interactions and hover
        // calls act on.
        currentViewmodel = viewmodel;
    }
    public void InteractDelayComplete()
    {
        holding = false;
        waitForInteract = false;

        //Switch layout
        if (!switchWeaponAfterAnim) return;
        // If the pending switch targets the viewmodel already shown, nothing slides; only a stored
        // hover is replayed.
        if (currentViewmodel == afterAnimSwitch)
        {
            switchWeaponAfterAnim = false;
            if (hoverAfterWeaponSwitch)
            {
                hoverAfterWeaponSwitch = false;
                UpdateHoverState(hoverAfterWeaponvalue, hoverAfterWeaponViewmodel);
            }
            return;
        }

        currentViewmodel = afterAnimSwitch;
        GetAnimator(afterAnimSwitch).runtimeAnimatorController = GetAnimController(afterAnimSwitch);
        // Screen sizes are ints, so this uses integer division: at 1920×1080 the viewmodel jumps
        // to (640, −540) and tweens back to the origin over 0.2 seconds.
        viewmodelSwitchOffset = new Vector3(Screen.width / 3, -Screen.height / 2, 0);
        rectTransform.anchoredPosition = viewmodelSwitchOffset;
        rectTransform.DOAnchorPos(new Vector2(0, 0), 0.2f).SetEase(Ease.OutSine).Restart();

        switchWeaponAfterAnim = false;
        if (hoverAfterWeaponSwitch)
        {
            hoverAfterWeaponSwitch = false;
            UpdateHoverState(hoverAfterWeaponvalue, hoverAfterWeaponViewmodel);
        }

    }

    public ViewmodelController GetViewmodelController(OldViewmodel viewmodel)
    {
        // Linear search; an unmatched viewmodel logs an error and falls back to the first entry,
        // so an empty array throws here.
        for (int i = 0; i < viewmodelControllers.Length; i++)
        {
            if (viewmodelControllers[i].viewmodel == viewmodel)
                return viewmodelControllers[i];
        }
        Debug.LogError("DID NOT RETURN A CONTROLLER. THIS MEANS THAT " + viewmodel.ToString() + " has no controller", this);
        return viewmodelControllers[0];
    }
    public Animator GetAnimator(OldViewmodel viewmodel)
    {
        if (GetViewmodelController(viewmodel).rightHand)
            return animR;
        else return animL;
    }
    public bool HasParameter(string paramName, OldViewmodel viewmodel)
    {
        foreach (AnimatorControllerParameter param in GetAnimator(viewmodel).parameters)
        {
            if (param.name == paramName) return true;
        }
        return false;
    }
    public RuntimeAnimatorController GetAnimController(OldViewmodel viewmodel)
    {
        return GetViewmodelController(viewmodel).controller;
    }
    public static bool HasText(OldViewmodel viewmodel, string text)
    {
        // Matches on the enum member's name, so the result depends on how the values are named.
        return viewmodel.ToString().Contains(text);
    }

    public void StartInteract(Interactable interactObj)
    {

        // One interaction at a time; calls are ignored until InteractDelayComplete or
        // CheckWaitforInteract clears the flag.
        if (!waitForInteract)
        {
            waitForInteract = true;
            currentInteractObj = interactObj;
            if (currentViewmodel == OldViewmodel.PointR)
            {
               animR.SetTrigger("PointInteract");
               return;
            }
            if (currentViewmodel == OldViewmodel.HandRBothPush)
            {
                animR.SetTrigger("PushInteract");
                return;
            }

            // Viewmodels whose name contains NoRemove play Interact2 on the left hand and, like
            // the point and push cases, skip the key pickup check below.
            if (HasText(currentViewmodel, "NoRemove"))
            {
                animL.SetTrigger("Interact2");
                return;
            }
            //Make animator play animation
            GetAnimator(currentViewmodel).SetTrigger("Interact");
            //Check if interact it keypickup so we can switch to key viewmodel
            if (interactObj.gameObject.TryGetComponent(out KeyPickup keyPickup))
            {
                keyItemViewmodel = keyPickup.pickupViewmodel;
                interactKeyItem = true;
            }
        }
        
    }
    public void CheckWaitforInteract()
    {
        if (waitForInteract)
        {
            waitForInteract = false;
        }
    }

    public void AnimInteractEvent()
    {
        if (currentInteractObj != null)
        {
            holding = true;
            if (interactKeyItem)
            {
                // If waitForInteract is still set here, this switch is only recorded and
                // InteractDelayComplete applies it.
                SwitchToViewmodel(keyItemViewmodel);
                interactKeyItem = false;
            }
        }
        
    }

    public void SwitchToViewmodel(OldViewmodel view)
    {
        // During an interaction the switch is only recorded; the latest request replaces any
        // earlier pending one.
        if (waitForInteract)
        {
            SwitchToViewmodelAfterAnim(view);
            return;
        }
        if (currentViewmodel == view) return;
        currentViewmodel = view;
        GetAnimator(view).runtimeAnimatorController = GetAnimController(view);
        viewmodelSwitchOffset = new Vector3(Screen.width / 3, -Screen.height / 2, 0);
        rectTransform.anchoredPosition = viewmodelSwitchOffset;
        rectTransform.DOAnchorPos(new Vector2(0, 0), 0.2f).SetEase(Ease.OutSine).Restart();
    }
    public bool HasViewmodel(OldViewmodel hasViewmodel)
    {
        // Right-hand viewmodels always count as present; a left-hand one counts only while the
        // left animator holds its controller.
        if (GetViewmodelController(hasViewmodel).rightHand)
        {
            return true;
        }else
        {
            if (animL.runtimeAnimatorController == GetViewmodelController(hasViewmodel).controller)
            {
                return true;
            }
        }
        return false;
    }

    public void StartSwimming()
    {
        SwimmingViewmodel = true;
        GetAnimator(OldViewmodel.HandR).runtimeAnimatorController = GetAnimController(OldViewmodel.HandR);
        GetAnimator(OldViewmodel.HandR).SetBool("Swimming", true);
        // LeftHandEmpty tells the swimming pose whether the left animator carries only the plain
        // HandL controller.
        if (animL.runtimeAnimatorController == GetAnimController(OldViewmodel.HandL))
        {
            GetAnimator(OldViewmodel.HandR).SetBool("LeftHandEmpty", true);
        }else
        {
            GetAnimator(OldViewmodel.HandR).SetBool("LeftHandEmpty", false);
        }
    }
    public void StopSwimming()
    {
        SwimmingViewmodel = false;
        GetAnimator(OldViewmodel.HandR).runtimeAnimatorController = GetAnimController(OldViewmodel.HandR);
        GetAnimator(OldViewmodel.HandR).SetBool("Swimming", false);
        // The HandR controller was already restored above, so only a different current viewmodel
        // needs its controller put back.
        if(currentViewmodel != OldViewmodel.HandR)
        {
            GetAnimator(currentViewmodel).runtimeAnimatorController = GetAnimController(currentViewmodel);
        }
        
    }
    public void SwitchToViewmodelAfterAnim(OldViewmodel view)
    {
        // Does not check waitForInteract; the stored switch waits for the next
        // InteractDelayComplete.
        afterAnimSwitch = view;
        switchWeaponAfterAnim = true;

    }
}
