/*
 * Each interaction inserts at most one floppy disk: it tests the four key ids in order and takes
 * the first one held in the inventory that has not been inserted yet. An insertion shows that
 * disk's model in the PC, plays the place sound at the player, re-enables every listed pickup and
 * checks whether all four are in. When they are, the gate stops accepting interaction and toggles
 * the screen room doors after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloppyDiskGateController : Interactable
{
    /// <summary>
    /// Pickups switched on or off together by EnableFloppyDiskInteractable and
    /// DisableFloppyDiskInteractable.
    /// </summary>
    [SerializeField]
    List<FloppyDiskPickup> floppyDiskPickups;

    [SerializeField]
    int floppyDisk1Keyint;

    [SerializeField]
    int floppyDisk2Keyint;
    
    [SerializeField]
    int floppyDisk3Keyint;
    
    [SerializeField]
    int floppyDisk4Keyint;

    [SerializeField]
    AudioClip placeSound;

    [SerializeField]
    GameObject floppyDiskInPc1;

    [SerializeField]
    GameObject floppyDiskInPc2;
    
    [SerializeField]
    GameObject floppyDiskInPc3;
    
    [SerializeField]
    GameObject floppyDiskInPc4;

    [SerializeField]
    float placeVolume = 0.5f;

    /// <summary>
    /// Each flag is set once and never cleared here, so each disk counts only once.
    /// </summary>
    bool hasFloppy1;
    bool hasFloppy2;
    bool hasFloppy3;
    bool hasFloppy4;

    public override void Interact()
    {
        base.Interact();
        
        // The else-if chain handles a single disk per call: holding disks 1 and 3 inserts 1 on the
        // first interaction and 3 on the second.
        if (InventoryController.Instance.HasKey(floppyDisk1Keyint) && !hasFloppy1)
        {
            // The model is optional, and the flag is set even when it is missing.
            if (floppyDiskInPc1 != null)
            {
                floppyDiskInPc1.SetActive(true);
            }

            hasFloppy1 = true;
            InteractCommons();
        }
        else if (InventoryController.Instance.HasKey(floppyDisk2Keyint) && !hasFloppy2)
        {
            if (floppyDiskInPc2 != null)
            {
                floppyDiskInPc2.SetActive(true);
            }

            hasFloppy2 = true;
            InteractCommons();
        }
        else if (InventoryController.Instance.HasKey(floppyDisk3Keyint) && !hasFloppy3)
        {
            if (floppyDiskInPc3 != null)
            {
                floppyDiskInPc3.SetActive(true);
            }

            hasFloppy3 = true;
            InteractCommons();
        }
        else if (InventoryController.Instance.HasKey(floppyDisk4Keyint) && !hasFloppy4)
        {
            if (floppyDiskInPc4 != null)
            {
                floppyDiskInPc4.SetActive(true);
            }

            hasFloppy4 = true;
            InteractCommons();
        }

    }

    void CheckForAllFloppyDisks()
    {
        // The doors open only once all four flags are true, whatever order the disks went in.
        if (hasFloppy1 && hasFloppy2 && hasFloppy3 && hasFloppy4)
        {
            Debug.Log("All floppy inserted *weary*");
            StartCoroutine(OpenScreenRoomGate());
        }
    }

    IEnumerator OpenScreenRoomGate()
    {
        // Interaction is switched off before the two second wait, and nothing here switches it
        // back on.
        CanInteract = false;

        yield return new WaitForSeconds(2f);

        WellroomController.Instance.ToggleScreenRoomDoors();
    }

    void InteractCommons()
    {
        SoundManager.Instance.PlayAudioOnLocation(placeSound, PlayerData.instace.playerTransform.position, placeVolume, 
            500f, 1f, AudioRolloffMode.Logarithmic);
        // Runs on every insertion. Nothing in this class calls DisableFloppyDiskInteractable.
        EnableFloppyDiskInteractable();
        CheckForAllFloppyDisks();
    }

    public void DisableFloppyDiskInteractable()
    {
        foreach (FloppyDiskPickup f in floppyDiskPickups)
        {
            f.CanInteract = false;
        }
    }

    public void EnableFloppyDiskInteractable()
    {
        foreach (FloppyDiskPickup f in floppyDiskPickups)
        {
            f.CanInteract = true;
        }
    }
}
