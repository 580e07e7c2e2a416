/*
 * Tracks what the player carries: a list of inventory items, the key codes taken from key items,
 * and the viewmodels that can be selected. Awake builds the lists, claims the singleton and starts
 * the player on the right hand. SwitchToSlot is the route for changing viewmodels: it checks the
 * acquired list, asks ViewmodelHandler for the change and then toggles the hand and lighter object
 * groups. SwitchToHoverState blocks slot switching until ResetFromHoverState releases it and can
 * restore currentViewmodel. AddItem feeds both the key list and the viewmodel list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// This script controlls the inventory of the player
/// </summary>
public class InventoryController : MonoBehaviour
{
    //Singleton
    public static InventoryController Instance;

    //List of items
    public List<InventoryItem> items{ get; private set; }
    /// <summary>
    /// Key codes copied from KeyItem entries in AddItem; HasKey searches it one entry at a time,
    /// and duplicates are kept.
    /// </summary>
    List<int> keysItems;
    /// <summary>
    /// Viewmodels the player may select; Awake always seeds it with HandR, and AddItem appends
    /// without checking for duplicates.
    /// </summary>
    List<OldViewmodel> AquiredItems;

    //Viewmodels
    OldViewmodel currentViewmodel;
    /// <summary>
    /// The viewmodel passed to SwitchToHoverState, kept so ResetFromHoverState clears the hover
    /// flag on that same model.
    /// </summary>
    OldViewmodel currentHoverModel;
    /// <summary>
    /// False while hovering; SwitchToSlot ignores every request until this is true again.
    /// </summary>
    bool canSwitchViewmodel = true;

    /// <summary>
    /// The OldViewmodel last chosen through SwitchToSlot, stored as an int; ScrollToSlot starts its
    /// search from here.
    /// </summary>
    int currentSlot;
    bool isHovering;

    /// <summary>
    /// Objects that are active only while HandR is the current viewmodel.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    GameObject[] handEnableObjs;
    /// <summary>
    /// Objects that are active only while LighterR is the current viewmodel.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    GameObject[] lighterEnableObjs;

    private void Awake()
    {
        // The lists are created before the singleton check, so even a duplicate controller has
        // usable lists.
        items = new List<InventoryItem>();
        keysItems = new List<int>();
        AquiredItems = new List<OldViewmodel>();

        // A second controller logs every controller it finds, leaves Instance on the first one and
        // still runs the rest of Awake.
        if(Instance != null)
        {
            Debug.LogError("MORE THAN ONE Inventory CONTROLLER IN THE SCENE");
            foreach(var a in FindObjectsOfType(typeof(InventoryController)))
            {
                Debug.LogError(a.name + " Has controller", a);
            }
        }
        else
        {
            Instance = this;
        }

        AquiredItems.Add(OldViewmodel.HandR);
        currentViewmodel = OldViewmodel.HandR;
        // With HandR this turns the hand objects on and the lighter objects off.
        ChangeActiveStates(currentViewmodel);
    }

    //Change the viewmodel switching state to be in hover state
    public void SwitchToHoverState(OldViewmodel viewmodel)
    {
        //check if it has the viewmodel, otherwise switch to HandR state
        if(!ViewmodelHandler.Instance.HasViewmodel(viewmodel))
        {
            // Falls back to the right hand once; if ViewmodelHandler lacks HandR too, it returns
            // without entering hover.
            if(viewmodel != OldViewmodel.HandR)
            {
                SwitchToHoverState(OldViewmodel.HandR);
            }
            return;
        }

        isHovering = true;

        currentHoverModel = viewmodel;

        //check if it has the parameter, otherwise switch to HandR hover
        if (ViewmodelHandler.Instance.HasParameter("Hover", viewmodel))
        {
            ViewmodelHandler.Instance.UpdateHoverState(true, viewmodel);
        }
        else
        {
            // The fallback shows HandR without changing currentViewmodel, so
            // ResetFromHoverState(true) can switch back to the selected model.
            ViewmodelHandler.Instance.SwitchToViewmodel(OldViewmodel.HandR);
            ViewmodelHandler.Instance.UpdateHoverState(true, OldViewmodel.HandR);
        }

        // Locks SwitchToSlot until ResetFromHoverState or ChangeCanSwitchViewmodel sets this back.
        canSwitchViewmodel = false;
    }

    public bool HasItem(InventoryItem itemToFind)
    {
        if(items == null)
        {
            return false;
        }
        else if(items.Find(x => x==(itemToFind)) == null)
        {
            return false;
        }
        return true;
    }

    public bool IsHovering()
    {
        return isHovering;
    }

    public void ResetFromHoverState(bool changeViewmodel = true)
    {
        ViewmodelHandler.Instance.UpdateHoverState(false, currentHoverModel);

        canSwitchViewmodel = true;
        isHovering = false;

        // When false, ViewmodelHandler keeps whatever model it is showing and only the hover flag
        // and lock are cleared.
        if(changeViewmodel)
        {
            Debug.Log("changeviewmodel thing?");
            ViewmodelHandler.Instance.SwitchToViewmodel(currentViewmodel);
        }
    }

    /// <summary>
    /// Checks the local acquired list, not ViewmodelHandler's own HasViewmodel.
    /// </summary>
    bool HasViewmodel(OldViewmodel viewmodel)
    {
        foreach(OldViewmodel a in AquiredItems)
        {
            if(a == viewmodel)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any viewmodel other than HandR or LighterR turns both groups off.
    /// </summary>
    void ChangeActiveStates(OldViewmodel viewmodel)
    {
        //Sets the correct gameobjs to enabled
        foreach (GameObject gameObject in handEnableObjs)
        {
            if (viewmodel == OldViewmodel.HandR)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        foreach (GameObject gameObject in lighterEnableObjs)
        {
            if (viewmodel == OldViewmodel.LighterR)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Walks the enum values from currentSlot as 0 to N-1, where N is the number of names, wrapping
    /// at both ends. It stops at the first acquired slot that differs from currentSlot. With
    /// currentSlot at N-1 and a positive direction, the first step gives N, which wraps to 0. If
    /// nothing else is acquired, N steps bring it back to currentSlot, which is then re-selected. A
    /// direction of zero counts as backwards.
    /// </summary>
    void ScrollToSlot(int direction)
    {
        int slotToSwitchTo = currentSlot;

        if (direction > 0)
        {
            for (int i = 0; i < Enum.GetNames(typeof(OldViewmodel)).Length; i++)
            {
                slotToSwitchTo++;
                if (slotToSwitchTo >= Enum.GetNames(typeof(OldViewmodel)).Length)
                {
                    slotToSwitchTo = 0;
                }

                ///Check if has weapon
                if (HasViewmodel((OldViewmodel)slotToSwitchTo) && slotToSwitchTo != currentSlot)
                {
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < Enum.GetNames(typeof(OldViewmodel)).Length; i++)
            {
                slotToSwitchTo--;
                if (slotToSwitchTo < 0)
                {
                    // Wraps -1 to the last enum index.
                    slotToSwitchTo = Enum.GetNames(typeof(OldViewmodel)).Length - 1;
                }

                /////////Has Weapon/////////
                if (HasViewmodel((OldViewmodel)slotToSwitchTo) && slotToSwitchTo != currentSlot)
                {
                    break;
                }
            }
        }

        SwitchToSlot(slotToSwitchTo);
    }

    /// <summary>
    /// Lets other code lock or unlock slot switching directly.
    /// </summary>
    public void ChangeCanSwitchViewmodel(bool value)
    {
        canSwitchViewmodel = value;
    }
    public void SwitchToSlot(int slot)
    {
        // If either check fails, nothing changes, including currentSlot.
        if (canSwitchViewmodel && HasViewmodel((OldViewmodel)slot))
        {
            // While swimming, ViewmodelHandler is not told, yet the slot, current viewmodel and
            // object groups below still update.
            if (!PlayerData.instace.isSwimming)
            {
                // The left-hand entries do not call ViewmodelHandler; only HandR and LighterR
                // change its model.
                switch ((OldViewmodel)slot)
                {
                    case OldViewmodel.HandL:
                        break;
                    case OldViewmodel.KeyL:
                        break;
                    case OldViewmodel.AxeL:
                        break;
                    case OldViewmodel.TorchL:
                        break;
                    case OldViewmodel.ValveL:
                        break;
                    case OldViewmodel.CannisterL:
                        break;
                    case OldViewmodel.HandR:
                        ViewmodelHandler.Instance.SwitchToViewmodel(OldViewmodel.HandR);
                        break;
                    case OldViewmodel.LighterR:
                        ViewmodelHandler.Instance.SwitchToViewmodel(OldViewmodel.LighterR);
                        break;
                    default:
                        Debug.LogError("SOMETHING WENT WRONG WITH SWITCHING WEAPONS");
                        break;
                }
            }

            currentSlot = slot;
            currentViewmodel = (OldViewmodel)slot;
            ChangeActiveStates(currentViewmodel);
        }
    }

    /// <summary>
    /// Linear search of key codes gathered by AddItem.
    /// </summary>
    public bool HasKey(int keyNum)
    {
        foreach(int a in keysItems)
        {
            if(a == keyNum)
            {
                return true;
            }
        }
        return false;
    }

    public OldViewmodel GetCurrentViewmodel()
    {
        return currentViewmodel;
    }

    //Adds a new item into the inventory
    public void AddItem(InventoryItem item, bool save = true)
    {
        // A null item is ignored.
        if(item != null)
        {
            // The item is stored before the type checks. Those checks compare exact types, so
            // subclasses of KeyItem or ViewmodelItem are stored but not added to the key or
            // viewmodel lists.
            items.Add(item);

            //Adds keys to the keys list
            if(item.GetType() == typeof(KeyItem))
            {
                KeyItem key = item as KeyItem;
                keysItems.Add(key.keycode);
            }
            else if(item.GetType() == typeof(ViewmodelItem))
            {
                //Adds viewmodels to the viewmodel list
                ViewmodelItem viewmodelItem = item as ViewmodelItem;
                AquiredItems.Add(viewmodelItem.viewmodel);

                // The object groups change right away, while ViewmodelHandler switches models
                // after its animation.
                ChangeActiveStates(viewmodelItem.viewmodel);

                ViewmodelHandler.Instance.SwitchToViewmodelAfterAnim(viewmodelItem.viewmodel);
                currentViewmodel = viewmodelItem.viewmodel;
            }
        }
        
    }
}
