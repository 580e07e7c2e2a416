/*
 * Plays FMOD sounds in step with the right-hand and left-hand viewmodel animations. Start fills a
 * table that maps an animation name, a frame index and a reversed flag to an event path. Each
 * Update reads both hands from GrabsiumViewmodelController.Instance, compares each hand's
 * animation and frame with what it saw last, and plays a one-shot for every table entry whose
 * frame it has reached. CheckLoopStatuses then starts or stops looping events, using flags and
 * instance fields that CheckLoopStatus and StopAndReleaseAllLoops both change. Starting a loop
 * first stops every other loop, so at most one loop flag is true at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class ViewmodelSFXSystem : MonoBehaviour
{
    /// <summary>
    /// Null until Start runs, which is why EventExists_right, EventExists_left and the custom-key
    /// checks test it for null first. Each key is an animation name, a frame index as reported by
    /// currentFrameIndex, and whether the animation plays reversed. Each value is an FMOD event
    /// path.
    /// </summary>
    public Dictionary<(string, int, bool), string> event_lookup;

    /// <summary>
    /// Reads the controller singleton on every access, so a hand that is swapped or removed is seen
    /// at once. Instance must be set whenever Update runs, because these are read every frame.
    /// </summary>
    private GrabsiumViewmodel Viewmodel_right => GrabsiumViewmodelController.Instance.rightHand;
    private GrabsiumViewmodel Viewmodel_left => GrabsiumViewmodelController.Instance.leftHand;
    private bool viewmodelExists_right => GrabsiumViewmodelController.Instance.rightHand != null;
    private bool viewmodelExists_left => GrabsiumViewmodelController.Instance.leftHand != null;

    /// <summary>
    /// These dereference the hand directly, so they are only valid after the matching
    /// viewmodelExists check; every caller relies on &amp;&amp; evaluating left to right.
    /// </summary>
    private bool AnimationExists_right => Viewmodel_right.anim != null;
    private bool AnimationExists_left => Viewmodel_left.anim != null;

    private string Animation_name_right => Viewmodel_right.anim.animationName;
    private string Animation_name_left => Viewmodel_left.anim.animationName;

    /// <summary>
    /// Index of the frame the hand is showing right now. Together with the name and reversed flag
    /// it forms the lookup key.
    /// </summary>
    private int Viewmodel_frame_right => Viewmodel_right.currentFrameIndex;
    private int Viewmodel_frame_left => Viewmodel_left.currentFrameIndex;

    /// <summary>
    /// State from the previous update for each hand. The animation names start empty, so the first
    /// named animation seen counts as a switch and its frames up to the current one are scanned.
    /// </summary>
    private int lastCheckedFrame_right = 0;
    private int lastCheckedFrame_left = 0;
    private string lastKnownAnimation_right = "";
    private string lastKnownAnimation_left = "";

    private bool Animation_Right_IsReversed => Viewmodel_right.reversed;
    private bool Animation_Left_IsReversed => Viewmodel_left.reversed;

    /// <summary>
    /// Built fresh on each read, so the key always matches the hand's state at the moment of the
    /// lookup.
    /// </summary>
    private (string, int, bool) Key_right => (Animation_name_right, Viewmodel_frame_right, Animation_Right_IsReversed);
    private (string, int, bool) Key_left => (Animation_name_left, Viewmodel_frame_left, Animation_Left_IsReversed);

    private bool EventExists_right => event_lookup != null && event_lookup.ContainsKey(Key_right);
    private bool EventExists_left => event_lookup != null && event_lookup.ContainsKey(Key_left);

    /// <summary>
    /// Shared paths for the entries that reuse them across many animations.
    /// </summary>
    private const string CLOTH = "event:/SFX/Other/Viewmodels/VM Cloth";
    private const string POCKET = "event:/SFX/Other/Viewmodels/VM Pocket";

    // stop playing loop if we switch to these animations:

    private List<string> loopCancellingViewmodels;

    /// <summary>
    /// Only the right hand's animation is checked. This holds even when the caller is a left-hand
    /// loop, so the moon loop also stops when the right hand enters one of these animations.
    /// </summary>
    private bool PlayingALoopCancellingViewmodel
    {
        get
        {
            return viewmodelExists_right && AnimationExists_right && loopCancellingViewmodels.Contains(Animation_name_right);
        }
    }


    void Start()
    {
        // Filled here rather than at the field, so it stays null until Start. Unity runs Start
        // before the first Update, which reads it through PlayingALoopCancellingViewmodel.
        loopCancellingViewmodels = new List<string>()
        {
            // walk cycle
            "RHV_RightHandWalk_idle",
            "RHV_RightHandWalk_transition",
            "RHV_RightHandWalk_walk",
            "AV_Crawl_Intro"
        };

        // TupleComparer makes name matching ignore case, so the entry spelled
        // "CIV_LeftHandReach_Reach" still matches a name ending "_reach". The collection
        // initializer adds keys one by one, so two keys equal under that comparer would throw when
        // Start runs. Entries marked true only fire while the hand plays that animation reversed.
        event_lookup = new Dictionary<(string, int, bool), string>(new TupleComparer()){
        {("AV_WitchKeyPickup_Grab", 28, false), CLOTH},
        {("AV_WitchKeyPickup_Grab", 0, false), "event:/SFX/Other/Viewmodels/VM Witch Key Pickup"},
        {("AV_WitchKeyPickup_Grab", 30, false), POCKET},
        {("CIV_BigKeyGrab_reach", 2, false), CLOTH},
        {("CIV_BigKeyGrab_interact", 3, false), CLOTH},
        {("CIV_Door_reach", 0, false), CLOTH},
        {("CIV_HeavyDoubleDoor_reach", 0, false), CLOTH},
        {("CIV_HeavyDoubleDoor_interact", 39, false), CLOTH},
        {("CIV_LeverDown_reach", 0, false), CLOTH},
        {("CIV_LeverDown_interact", 4, false), CLOTH},
        {("CIV_Push_reach", 0, false), CLOTH},
        {("CIV_QuickDoorShut_reach", 0, false), CLOTH},
        {("CIV_QuickDoorShut_interact", 0, false), CLOTH},
        {("CIV_RopePull_reach", 0, false), CLOTH},
        {("CIV_RopePull_interact", 2, false), CLOTH},
        {("CIV_ValveDoor_reach", 0, false), CLOTH},
        {("CIV_ValveDoor_interact", 3, false), CLOTH},
        {("DCIV_Point_interact_deep", 0, false), CLOTH},
        {("DCIV_Point_reach_shallow", 0, false), CLOTH},
        {("DCIV_Slap_reach_deep", 0, false), CLOTH},
        {("DCIV_Slap_interact_deep", 0, false), CLOTH},
        {("DCIV_Slap_reach_shallow", 0, false), CLOTH},
        {("DCIV_Slap_interact_shallow", 0, false), CLOTH},
        {("HIV_Grab_Reach", 0, false), CLOTH},
        {("HIV_Grab_Hold", 0, false), CLOTH},
        {("HIV_Grab_Hold", 2, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("HIV_Pull_Reach", 0, false), CLOTH},
        {("HIV_Pull_Hold", 0, false), CLOTH},
        {("UIIV_BigKeyItem_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Big Key Equip"},
        {("UIIV_BigKeyItem_equip", 3, false), CLOTH},
        {("UIIV_BigKeyItem_equip", 14, false), CLOTH},
        {("UIIV_BigKeyItem_equip", 31, false), CLOTH},
        {("UIIV_BigKeyItem_reach", 0, false), "event:/SFX/Other/Viewmodels/VM Big Key Reach"},
        {("UIIV_BigKeyItem_reach", 1, false), CLOTH},
        {("UIIV_BigKeyItem_use", 0, false), "event:/SFX/Other/Viewmodels/VM Big Key Use"},
        {("UIIV_BigKeyItem_use", 7, false), CLOTH},
        {("UIIV_BigKeyItem_use", 31, false), CLOTH},
        {("RIIV_Bucket_equip", 2, false), CLOTH},
        {("RIIV_Bucket_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Bucket Equip"},
        {("RIIV_Bucket_reach", 1, false), CLOTH},
        {("RIIV_Bucket_reach", 0, false), "event:/SFX/Other/Viewmodels/VM Bucket Heavy Reach"},
        {("RIIV_Bucket_use", 3, false), CLOTH},
        {("RIIV_Bucket_use", 22, false), CLOTH},
        {("RIIV_Bucket_use", 48, false), CLOTH},
        {("RIIV_Bucket_finaluse", 1, false), CLOTH},
        {("RIIV_Bucket_finaluse", 0, false), "event:/SFX/Other/Viewmodels/VM Bucket Use"},
        {("RIIV_Candle_Equip", 0, false), CLOTH},
        {("RIIV_Candle_Reach", 0, false), CLOTH},
        {("RIIV_Candle_Use", 0, false), CLOTH},
        {("RIIV_Candle_FinalUse", 0, false), CLOTH},
        {("UIIV_BucketHeavy_equip", 1, false), CLOTH},
        {("UIIV_BucketHeavy_equip", 15, false), CLOTH},
        {("UIIV_BucketHeavy_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Bucket Heavy Equip"},
        {("UIIV_BucketHeavy_idle", 0, false), CLOTH},
        {("UIIV_BucketHeavy_reach", 1, false), CLOTH},
        {("UIIV_BucketHeavy_reach", 0, false), CLOTH},
        {("UIIV_BucketHeavy_reachidle", 0, false), CLOTH},
        {("UIIV_BucketHeavy_use", 7, false), CLOTH},
        {("UIIV_BucketHeavy_use", 38, false), CLOTH},
        {("UIIV_BucketHeavy_use", 0, false), "event:/SFX/Other/Viewmodels/VM Bucket Heavy Use"},
        {("UIIV_CrankItem_equip", 0, false), CLOTH},
        {("UIIV_CrankItem_reach", 0, false), CLOTH},
        {("UIIV_CrankItem_use", 0, false), CLOTH},
        {("UIIV_CrankItem_use", 28, false), CLOTH},
        {("UIIV_CrankItem_use", 6, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("UIIV_Key_equip", 0, false), CLOTH},
        {("UIIV_Key_reach", 0, false), CLOTH},
        {("UIIV_Key_use", 0, false), CLOTH},
        {("AAV_BrightLight_equip", 2, false), CLOTH},
        {("AV_MoonGrab_pickup", 35, false), CLOTH},
        {("AV_MoonGrab_pickup", 91, false), CLOTH},
        {("AV_MoonGrab_pickup", 99, false), CLOTH},
        {("AV_MoonGrab_pickup", 0, false), "event:/SFX/Other/Viewmodels/VM Moon Pickup"},
        {("AV_MoonGrab_pickup", 100, false), POCKET},
        {("CIV_BoatRow_reach", 0, false), "event:/SFX/Other/Viewmodels/VM Boat Row Reach"},
        {("CIV_BoatRow_reach", 1, false), CLOTH},
        {("CIV_BoatRow_interact", 0, false), "event:/SFX/Other/Viewmodels/VM Boat Row"},
        {("CIV_BoatRow_interact", 1, false), CLOTH},
        {("CIV_ButtonSlam_reach", 0, false), CLOTH},
        {("CIV_ButtonSlam_interact", 0, false), CLOTH},
        {("CIV_CrankInteract_reach", 1, false), CLOTH},
        {("CIV_CrankInteract_reach", 0, false), "event:/SFX/Other/Viewmodels/VM Crank Interact"},
        {("CIV_FLickGate_reach", 1, false), CLOTH},
        {("CIV_HurtsToTouch_reach", 0, false), CLOTH},
        {("CIV_HurtsToTouch_interact", 0, false), CLOTH},
        {("CIV_HurtsToTouch_interact", 13, false), CLOTH},
        {("CIV_HurtsToTouch_interact", 47, false), CLOTH},
        {("CIV_LeftHandReach_reach", 0, false), CLOTH},
        {("CIV_LeverUp_reach", 0, false), CLOTH},
        {("CIV_LeverUp_interact", 4, false), CLOTH},
        {("CIV_MoonPlace_interact", 17, false), CLOTH},
        {("CIV_MoonPlace_interact", 184, false), CLOTH},
        {("CIV_PullString_reach", 0, false), CLOTH},
        {("CIV_WitchKey_reach", 0, false), CLOTH},
        {("CIV_WitchKey_interact", 1, false), CLOTH},
        {("DCIV_Grab_interact_deep", 0, false), CLOTH},
        {("DCIV_Grab_interact_deep", 2, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("DCIV_Grab_reach_shallow", 0, false), CLOTH},
        {("DCIV_Grab_reach_shallow", 2, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("DCIV_Grab_reach_deep", 0, false), CLOTH},
        {("DCIV_Grab_interact_shallow", 0, false), CLOTH},
        {("CIV_RotatableLight_reach", 0, false), CLOTH},
        {("CIV_RotatableLightLeft_interactend", 0, false), CLOTH},
        {("FHV_NewFireHand_intro", 1, false), CLOTH},
        {("FHV_NewFireHand_intro", 0, false), "event:/SFX/Other/Viewmodels/VM Fire Hand Intro"},
        {("FHV_NewFireHand_endfire", 0, false), "event:/SFX/Other/Viewmodels/VM Fire Hand Outro"},
        {("FHV_NewFireHand_interact", 0, false), "event:/SFX/Other/Viewmodels/VM Fire Hand Woosh"},
        {("AV_RibClimb_climb", 0, false), "event:/SFX/Other/Viewmodels/VM Rib Climb Climb"},
        {("AV_RibClimb_superstab", 1, false), CLOTH},
        {("AV_RibClimb_grabNStab", 0, false), "event:/SFX/Other/Viewmodels/VM Rib Climb Grab"},
        {("AV_RibClimb_grabNStab", 4, false), CLOTH},
        {("AV_SnakeSwordPiece1_pickup", 1, false), CLOTH},
        {("AV_SnakeSwordPiece1_pickup", 10, false), CLOTH},
        {("AV_SnakeSwordPiece1_pickup", 27, false), CLOTH},
        {("AV_SnakeSwordPiece1_pickup", 43, false), CLOTH},
        {("AV_SnakeSwordPiece1_pickup", 56, false), CLOTH},
        {("AV_SnakeSwordPiece1_pickup", 0, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("AV_SnakeSwordPiece2_Pickup", 1, false), CLOTH},
        {("AV_SnakeSwordPiece2_Pickup", 10, false), CLOTH},
        {("AV_SnakeSwordPiece2_Pickup", 37, false), CLOTH},
        {("AV_SnakeSwordPiece2_Pickup", 55, false), CLOTH},
        {("AV_SnakeSwordPiece2_Pickup", 80, false), CLOTH},
        {("AV_SnakeSwordPiece2_Pickup", 0, false), "event:/SFX/Other/Viewmodels/VM Snake Sword Piece 2"},
        {("UIIV_SnakeSword_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Snake Sword Equip"},
        {("UIIV_SnakeSword_equip", 1, false), CLOTH},
        {("UIIV_SnakeSword_equip", 10, false), CLOTH},
        {("UIIV_SnakeSword_equip", 13, false), CLOTH},
        {("UIIV_SnakeSword_equip", 25, false), CLOTH},
        {("UIIV_SnakeSword_equip", 45, false), CLOTH},
        {("event:/SFX/Viewmodels/VM Snake Sword Reach", 0, false), "event:/SFX/Other/Viewmodels/VM Snake Sword Reach"},
        {("event:/SFX/Viewmodels/VM Snake Sword Reach", 1, false), CLOTH},
        {("SV_NewStigmata_Equip", 0, false), "event:/SFX/Other/Viewmodels/VM Stigmata Equip"},
        {("SV_NewStigmata_Equip", 7, false), CLOTH},
        {("SV_NewStigmata_ForceUnequip", 0, false), "event:/SFX/Other/Viewmodels/VM Stigmata Force Unequip"},
        {("SV_NewStigmata_ForceUnequip", 1, false), CLOTH},
        {("POV_DeerPainting_reach", 0, false), CLOTH},
        {("POV_DeerPainting_equipping", 0, false), CLOTH},
        {("POV_DeerPainting_equipping", 3, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("POV_DeerPainting_placing", 0, false), CLOTH},
        {("UIIV_Log_equip", 0, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("UIIV_Log_equip", 1, false), CLOTH},
        {("UIIV_Log_reach", 0, false), CLOTH},
        {("UIIV_Log_use", 0, false), CLOTH},
        {("AXE_Axe_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Axe Equip"},
        {("AXE_Axe_equip", 1, false), CLOTH},
        {("AXE_Axe_equip", 9, false), CLOTH},
        {("AXE_Axe_reach", 0, false), CLOTH},
        {("AXE_Axe_attack", 0, false), CLOTH},
        {("AXE_Axe_ForceUnequip", 1, false), CLOTH},
        {("AXE_Axe_ForceUnequip", 0, false), "event:/SFX/Other/Viewmodels/VM Axe Force Unequip"},
        {("UIIV_BloodArrow_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Blood Arrow Equip"},
        {("UIIV_BloodArrow_equip", 1, false), CLOTH},
        {("UIIV_BloodArrow_reach", 0, false), CLOTH},
        {("UIIV_BloodArrow_use", 0, false), "event:/SFX/Other/Viewmodels/VM Blood Arrow Use"},
        {("UIIV_BloodArrow_use", 1, false), CLOTH},
        {("UIIV_HeartItem_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Heart Equip"},
        {("UIIV_HeartItem_equip", 1, false), CLOTH},
        {("UIIV_HeartItem_equip", 22, false), CLOTH},
        {("UIIV_HeartItem_equip", 55, false), CLOTH},
        {("UIIV_HeartItem_equip", 81, false), CLOTH},
        {("UIIV_HeartItem_reach", 0, false), CLOTH},
        {("UIIV_HeartItem_use", 0, false), CLOTH},
        {("UIIV_RibEquip_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Rip Equip"},
        {("UIIV_RibEquip_equip", 1, false), CLOTH},
        {("UIIV_RibEquip_equip", 15, false), CLOTH},
        {("UIIV_RibEquip_equip", 42, false), CLOTH},
        {("UIIV_RibEquip_reach", 0, false), CLOTH},
        {("UIIV_Blood_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Blood Equip"},
        {("UIIV_Blood_equip", 7, false), CLOTH},
        {("UIIV_Blood_use", 0, false), "event:/SFX/Other/Viewmodels/VM Blood Arrow Use"},
        {("UIIV_Blood_use", 1, false), CLOTH},
        {("UIIV_Blood_reach", 0, false), CLOTH},
        {("UIIV_RipOutEye_equip", 0, false), "event:/SFX/Other/Viewmodels/VM Rip Out Eye"},
        {("UIIV_RipOutEye_equip", 1, false), CLOTH},
        {("UIIV_RipOutEye_equip", 19, false), CLOTH},
        {("UIIV_RipOutEye_equip", 42, false), CLOTH},
        {("UIIV_RipOutEye_equip", 60, false), CLOTH},
        {("UIIV_RipOutEye_use", 0, false), CLOTH},
        {("UIIV_RipOutEye_reach", 0, false), CLOTH},
        {("UIIV_TongueHospital_equip", 10, false), CLOTH},
        {("UIIV_TongueHospital_use", 0, false), CLOTH},
        {("UIIV_TongueHospital_reach", 0, false), CLOTH},
        {("CIV_MoonPlace_interact", 0, false), "event:/SFX/Other/Viewmodels/VM Moon Place Interact"},
        {("CIV_MoonPlace_reach", 1, false), POCKET},
        {("CIV_MoonPlace_reach", 2, false), CLOTH},
        {("CIV_MoonPlace_reach", 0, false), "event:/SFX/Other/Viewmodels/VM Moon Place Reach"},
        {("UIIV_ScissorHospital_equip", 0, false), CLOTH},
        {("UIIV_ScissorHospital_reach", 0, false), "event:/SFX/Other/Viewmodels/VM Scissor Hospital Reach"},
        {("UIIV_ScissorHospital_reach", 1, false), CLOTH},
        {("UIIV_ScissorHospital_reach", 23, false), CLOTH},
        {("UIIV_ScissorHospital_use", 0, false), "event:/SFX/Other/Viewmodels/VM Scissor Hospital Use"},
        {("UIIV_ScissorHospital_use", 2, false), CLOTH},
        {("HM_HandMenuFull_idleFire", 0, false), "event:/SFX/Other/Viewmodels/VM Hand Menu Fire"},
        {("HM_HandMenuFull_idleAxe", 0, false), "event:/SFX/Other/Viewmodels/VM Hand Menu Axe"},
        {("HM_HandMenuFull_idleStigmata", 0, false), "event:/SFX/Other/Viewmodels/VM Hand Menu Stigmata"},
        {("AV_Crawl_Crawl", 22, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("AV_Crawl_Crawl", 14, false), CLOTH},
        {("AV_Crawl_CrawlLEFT", 12, false), "event:/SFX/Interactions/Generic/SFX Generic Palm"},
        {("AV_Crawl_CrawlLEFT", 7, false), CLOTH},
        {("CIV_Door_reach", 0, true), CLOTH},
        {("CIV_HeavyDoubleDoor_reach", 0, true), CLOTH},
        {("CIV_LeverDown_reach", 0, true), CLOTH},
        {("CIV_Push_reach", 0, true), CLOTH},
        {("CIV_QuickDoorShut_reach", 0, true), CLOTH},
        {("CIV_RopePull_reach", 0, true), CLOTH},
        {("UIIV_CrankItem_reach", 0, true), CLOTH},
        {("UIIV_TongueHospital_reach", 0, true), CLOTH},
        {("UIIV_RipOutEye_reach", 0, true), CLOTH},
        {("UIIV_Blood_reach", 0, true), CLOTH},
        {("UIIV_RibEquip_reach", 0, true), CLOTH},
        {("UIIV_HeartItem_reach", 0, true), CLOTH},
        {("UIIV_BloodArrow_reach", 0, true), CLOTH},
        {("CIV_ValveDoor_reach", 0, true), CLOTH},
        {("DCIV_Point_reach_shallow", 0, true), CLOTH},
        {("DCIV_Slap_reach_deep", 0, true), CLOTH},
        {("DCIV_Slap_reach_shallow", 0, true), CLOTH},
        {("RIIV_Bucket_reach", 0, true), "event:/SFX/Other/Viewmodels/VM Bucket Reach Reverse"},
        {("RIIV_Bucket_reach", 1, true), CLOTH},
        {("UIIV_Log_reach", 0, true), CLOTH},
        {("POV_DeerPainting_reach", 0, true), CLOTH},
        {("CIV_RotatableLight_reach", 0, true), CLOTH},
        {("DCIV_Grab_reach_shallow", 0, true), CLOTH},
        {("DCIV_Grab_reach_deep", 0, true), CLOTH},
        {("CIV_WitchKey_reach", 0, true), CLOTH},
        {("CIV_PullString_reach", 0, true), CLOTH},
        {("CIV_LeverUp_reach", 0, true), CLOTH},
        {("CIV_LeftHandReach_Reach", 0, true), CLOTH},
        {("CIV_HurtsToTouch_reach", 0, true), CLOTH},
        {("CIV_FLickGate_reach", 0, true), CLOTH},
        {("CIV_CrankInteract_reach", 0, true), CLOTH},
        {("CIV_ButtonSlam_reach", 0, true), CLOTH},
        {("UIIV_BucketHeavy_reach", 0, true), "event:/SFX/Other/Viewmodels/VM Bucket Heavy Reach Reverse"},
        {("UIIV_BucketHeavy_reach", 1, true), CLOTH},
        {("UIIV_BigKeyItem_reach", 0, true), "event:/SFX/Other/Viewmodels/VM Big Key Reach"},
        {("UIIV_BigKeyItem_reach", 1, true), CLOTH},
        {("animationName", 0, true), CLOTH},
        {("CIV_MoonPlace_reach", 28, true), CLOTH},
        {("CIV_BoatRow_interact", 61, true), CLOTH},
        {("CIV_BoatRow_reach", 7, true), CLOTH},
        {("CIV_BigKeyGrab_reach", 5, true), CLOTH},
        {("AAV_BrightLight_equip", 11, true), CLOTH}
        };
    }


    /// <summary>
    /// Each hand is tracked on its own. The right hand catches up on frames skipped between
    /// updates, while the left hand only plays the frame it lands on. Loop handling runs after both
    /// hands.
    /// </summary>
    void Update()
    {
        // Checking existence before the animation avoids dereferencing a missing hand.
        if (viewmodelExists_right && AnimationExists_right) 
        {
            // Computed before the switch check but used only when the animation name is unchanged.
            // A difference of zero matches no branch, so a frame that lasts several updates fires
            // only once.
            int frameDifference = Viewmodel_frame_right - lastCheckedFrame_right;


            // If the animation has changed, check all frames from 0 to current frame
            if (lastKnownAnimation_right != Animation_name_right)
            {
                // On a switch of animation, frames the first update missed fire together. A
                // forward animation first seen at frame 3 plays its entries for frames 0, 1, 2 and
                // 3 in that order, in one update. A reversed one is scanned downward from its last
                // frame to the current frame.
                if (Animation_Right_IsReversed)
                {
                    // Length - 1 is the last frame index. If the current frame is at or past it,
                    // only that last frame or nothing is scanned.
                    for (int i = Viewmodel_right.anim.animationFrames.Length - 1; i >= Viewmodel_frame_right; i--)
                    {
                        (string, int, bool) customKey = (Animation_name_right, i, Animation_Right_IsReversed);
                        CheckTryExecute_Right_CustomKey(customKey);
                    }
                }
                else
                {
                    // check first frame including skipped animations t
                    for (int i = 0; i <= Viewmodel_frame_right; i++)
                    {
                        (string, int, bool) customKey = (Animation_name_right, i, Animation_Right_IsReversed);
                        CheckTryExecute_Right_CustomKey(customKey);
                    }
                }

                // Recorded so the next update measures its difference from the frame where this
                // scan ended.
                lastCheckedFrame_right = Viewmodel_frame_right;
            }
            else if (frameDifference == 1) // fast, check single sound
            {
                lastCheckedFrame_right = Viewmodel_frame_right;
                // The one-frame step fires just the current frame, through Key_right.
                CheckTryExecute_Right();
            }
            else if (frameDifference > 1) // slow down: we skipped some frames between updates
            {
                // Check all frames that might have been skipped, including the current frame
                for (int i = lastCheckedFrame_right + 1; i <= Viewmodel_frame_right; i++)
                {
                    (string, int, bool) customKey = (Animation_name_right, i, Animation_Right_IsReversed);
                    // Starts one past the last checked frame so nothing fires twice. For example,
                    // last 4 and now 7 fires the entries for frames 5, 6 and 7 in that order.
                    CheckTryExecute_Right_CustomKey(customKey);
                }
                lastCheckedFrame_right = Viewmodel_frame_right;
            }
            else if (frameDifference < 0) // animation has restarted
            {
                lastCheckedFrame_right = Viewmodel_frame_right;
                // Covers a loop back to the start and also reversed playback, where frames go
                // down. Only the landed frame fires: last 20 and now 2 plays frame 2's entry, and
                // the entries for frames 0 and 1 do not play.
                CheckTryExecute_Right();
            }

            // Updated after the branches, so the switch test above always compares against the
            // previous update.
            lastKnownAnimation_right = Animation_name_right;
        }


        // The left hand has no frame-difference branches. It scans on an animation switch, as the
        // right hand does, but otherwise plays only the frame it is on.
        if (viewmodelExists_left && AnimationExists_left) 
        {

            // If the animation has changed, check all frames from 0 to current frame
            if (lastKnownAnimation_left != Animation_name_left)
            {

                if (Animation_Left_IsReversed)
                {
                    // Same downward scan as the right hand, from the last frame index to the
                    // current frame.
                    for (int i = Viewmodel_left.anim.animationFrames.Length - 1; i >= Viewmodel_frame_left; i--)
                    {
                        (string, int, bool) customKey = (Animation_name_left, i, Animation_Left_IsReversed);
                        CheckTryExecute_Left_CustomKey(customKey);
                    }
                }
                else
                {
                    // check first frame including skipped animations t
                    for (int i = 0; i <= Viewmodel_frame_left; i++)
                    {
                        (string, int, bool) customKey = (Animation_name_left, i, Animation_Left_IsReversed);
                        CheckTryExecute_Left_CustomKey(customKey);
                    }
                }

                // Stored so the change test below compares the next frame against the end of this
                // scan.
                lastCheckedFrame_left = Viewmodel_frame_left;
            }
            else if (lastCheckedFrame_left != Viewmodel_frame_left)
            {
                // Any change in either direction fires only the current frame. For example, last 4
                // and now 7 plays frame 7's entry, and the entries for frames 5 and 6 are not
                // played.
                lastCheckedFrame_left = Viewmodel_frame_left;
                CheckTryExecute_Left();
            }

            lastKnownAnimation_left = Animation_name_left;
        }

        // Runs every update even when a hand is missing; the checks inside guard each hand.
        CheckLoopStatuses();

        // The debug names keep their last value while a hand or its animation is absent.
        if (viewmodelExists_left && AnimationExists_left)
            currentViewmodel_left_debug = Animation_name_left;

        if (viewmodelExists_right && AnimationExists_right)
            currentViewmodel_right_debug = Animation_name_right;
    }

    /// <summary>
    /// Loops are only looked at while a hand shows frame 0. A loop therefore starts on the first
    /// frame of its activating animation, and a cancelling animation only stops a loop at that
    /// animation's frame 0.
    /// </summary>
    private void CheckLoopStatuses()
    {
        #region RIGHTHAND SFX

        const bool RIGHT_HAND = true;

        // The calls run in order and each may change the shared flags. Once one call starts a
        // loop, the later calls in the same update see the flags it left behind.
        if (viewmodelExists_right && AnimationExists_right && Viewmodel_frame_right == 0)
        {
            // The three gore calls share one flag and instance. Any one of those animations starts
            // the gore loop, and while the loop plays, none of them restarts it.
            CheckLoopStatus(ref playingGoreLoop, ref GoreLoopInstance, "UIIV_TongueHospital_equip", RIGHT_HAND, "event:/SFX/Other/Viewmodels/VM Gore Loop");
            CheckLoopStatus(ref playingGoreLoop, ref GoreLoopInstance, "UIIV_RipOutEye_equip", RIGHT_HAND, "event:/SFX/Other/Viewmodels/VM Gore Loop");
            CheckLoopStatus(ref playingGoreLoop, ref GoreLoopInstance, "UIIV_HeartItem_equip", RIGHT_HAND, "event:/SFX/Other/Viewmodels/VM Gore Loop");
            CheckLoopStatus(ref playingStigmataLoop, ref StigmataLoopInstance, "SV_NewStigmata_Equip", RIGHT_HAND, "event:/SFX/Other/Viewmodels/VM Stigmata Loop");
            CheckLoopStatus(ref playingFireHandLoop, ref FireHandLoopInstance, "FHV_NewFireHand_intro", RIGHT_HAND, "event:/SFX/Other/Viewmodels/VM Fire Hand Loop");
            CheckLoopStatus(ref playingWaterBucketLoop, ref WaterBucketLoopInstance, "UIIV_BucketHeavy_equip", RIGHT_HAND, "event:/SFX/Other/Viewmodels/VM Gore Loop");
        }
        #endregion

        #region LEFTHAND SFX

        // The second argument picks which hand's animation name CheckLoopStatus compares; false
        // means the left hand.
        const bool LEFT_HAND = false;

        if (viewmodelExists_left && AnimationExists_left && Viewmodel_frame_left == 0)
        {
            // Uses the left hand's name for activation. Cancelling still depends on the right
            // hand, through PlayingALoopCancellingViewmodel.
            CheckLoopStatus(ref playingMoonLoop_LEFT, ref MoonLoopInstance, "CIV_MoonPlace_reach", LEFT_HAND, "event:/SFX/Other/Viewmodels/VM Moon Loop");
        }
        #endregion
    }

    /// <summary>
    /// The flag and instance are passed by ref so the shared fields themselves change, not copies.
    /// While the loop plays, the method only decides whether to stop it. While it is idle, it only
    /// decides whether to start it.
    /// </summary>
    private void CheckLoopStatus(ref bool playingStatus, ref EventInstance eventInst, string activationViewmodel, bool rightHand, string startEvent)
    {

        // if we don't check for the starting event previous loops also get cancelled
        if (playingStatus)
        {

            // if switch animation -> Fadeout
            if (PlayingALoopCancellingViewmodel)
            {
                // The flag is cleared first, so later calls treat this loop as idle and
                // StopAndReleaseAllLoops will not stop it again.
                playingStatus = false;
                // ALLOWFADEOUT lets the event fade out, and release frees the instance once it has
                // stopped. The stored handle is not used again until CreateInstance replaces it.
                eventInst.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                eventInst.release();
                ErrorLog.Log($"stop event {activationViewmodel}");
            }


        }
        else
        {
            // string.Compare with no options is case-sensitive and culture-aware. Activation
            // therefore needs the exact spelling, unlike the case-insensitive table lookups.
            if (string.Compare(rightHand ? Animation_name_right : Animation_name_left, activationViewmodel) == 0)
            {

                // This loop's own flag is false here, so the call stops only the other loops that
                // are playing. The next lines then make this loop the only active one.
                StopAndReleaseAllLoops();

                // Equip 
                ErrorLog.Log(startEvent);

                playingStatus = true;
                // A new instance is created each time the loop starts, because the previous one
                // was released when it stopped.
                eventInst = FMODUnity.RuntimeManager.CreateInstance(startEvent);
                eventInst.start();
            }
        }
    }

    /// <summary>
    /// Each stop is guarded by its flag, so an instance that was never created or was already
    /// released is not stopped or released again.
    /// </summary>
    private void StopAndReleaseAllLoops()
    {
        if (playingWaterBucketLoop)
        {
            playingWaterBucketLoop = false;
            WaterBucketLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            WaterBucketLoopInstance.release();
        }

        if (playingFireHandLoop)
        {
            playingFireHandLoop = false;
            FireHandLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FireHandLoopInstance.release();
        }

        if (playingStigmataLoop)
        {
            playingStigmataLoop = false;
            StigmataLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            StigmataLoopInstance.release();
        }

        if (playingGoreLoop)
        {
            playingGoreLoop = false;
            GoreLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            GoreLoopInstance.release();
        }

        if (playingMoonLoop_LEFT)
        {
            playingMoonLoop_LEFT = false;
            MoonLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            MoonLoopInstance.release();
        }

    }

    #region one-liners

    /// <summary>
    /// Builds Key_right again for the indexer. Because it is read twice in a row, it sees the same
    /// hand state both times.
    /// </summary>
    private void CheckTryExecute_Right()
    {
        if (EventExists_right)
            RuntimeManager.PlayOneShot(event_lookup[Key_right]);
    }

    /// <summary>
    /// Looks up the given key instead of the hand's current one, so the catch-up loops in Update
    /// can fire frames other than the one on screen.
    /// </summary>
    private void CheckTryExecute_Right_CustomKey((string, int, bool) key)
    {
        if (event_lookup != null && event_lookup.ContainsKey(key))
            RuntimeManager.PlayOneShot(event_lookup[key]);
    }

    /// <summary>
    /// Does the same lookup as the right-hand version. Only the left-hand calls in Update use it.
    /// </summary>
    private void CheckTryExecute_Left_CustomKey((string, int, bool) key)
    {
        if (event_lookup != null && event_lookup.ContainsKey(key))
            RuntimeManager.PlayOneShot(event_lookup[key]);
    }
    /// <summary>
    /// Fires the left hand's current frame. Update calls it only when the frame has changed and the
    /// animation has not.
    /// </summary>
    private void CheckTryExecute_Left()
    {
        if (EventExists_left)
            RuntimeManager.PlayOneShot(event_lookup[Key_left]);
    }

    #endregion

    /// <summary>
    /// Passed to the lookup dictionary so animation names match without regard to case, while frame
    /// and reversed flag must match exactly.
    /// </summary>
    private class TupleComparer : IEqualityComparer<(string, int, bool)>
    {
        public bool Equals((string, int, bool) x, (string, int, bool) y)
        {
            // The integer is compared first, so most mismatches are rejected before any string
            // comparison.
            return x.Item2 == y.Item2 && string.Equals(x.Item1, y.Item1, StringComparison.OrdinalIgnoreCase) && x.Item3 == y.Item3;
        }

        public int GetHashCode((string, int, bool) obj)
        {
            // The name is hashed with the same case-insensitive comparer that Equals uses. Keys
            // that are equal therefore always hash the same, for example "X_reach" and "X_Reach".
            // StringComparer.GetHashCode throws on a null name.
            return HashCode.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Item1), obj.Item2.GetHashCode(), obj.Item3.GetHashCode());
        }
    }

    #region Loops
    /// <summary>
    /// Not read or set anywhere in the code above.
    /// </summary>
    public bool playingCandleLoop = false;

    /// <summary>
    /// Each public flag is true exactly while its paired instance has been started and not yet
    /// released. CheckLoopStatus and StopAndReleaseAllLoops keep the two in step.
    /// </summary>
    public bool playingWaterBucketLoop = false;
    private EventInstance WaterBucketLoopInstance;

    public bool playingFireHandLoop = false;
    private EventInstance FireHandLoopInstance;

    public bool playingStigmataLoop = false;
    private EventInstance StigmataLoopInstance;

    public bool playingGoreLoop = false;
    private EventInstance GoreLoopInstance;

    public bool playingMoonLoop_LEFT = false;
    private EventInstance MoonLoopInstance;

    /// <summary>
    /// Written each update from the hands' current animation names. Nothing in this class reads
    /// them back.
    /// </summary>
    public string currentViewmodel_right_debug;
    public string currentViewmodel_left_debug;

    #endregion

}
