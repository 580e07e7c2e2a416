/*
 * Builds the start scene's hand rig and places interactables at the aimed point to check
 * outlining, using, locking and hand swaps. Pickups and other interactables are checked by calling
 * Interact directly. Rig, Place, Frames and Click are shared helpers, and Ahead, Rig, Place,
 * Frames and Click are internal so other test classes can use them. Most checks step a fixed
 * number of frames so the rig's aiming and hand changes have run before layers, counters or hand
 * types are read.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Looking at, outlining and using interactables through the player rig, and keys and pickups.
public class InteractionTests : GameTest
{
    /// <summary>
    /// The point the built rig aims at. Moving an object to x = 10 at the same height and depth
    /// takes it out of aim, as the tests assert.
    /// </summary>
    internal static readonly Vector3 Ahead = new Vector3(0f, 1.84f, 1.5f);

    // The start's rig, with the hand pieces it may not build yet (viewbob, 3D-animation image).
    internal static GrabsiumViewmodelController Rig()
    {
        FirstScene.Build();
        var hands = GrabsiumViewmodelController.Instance;
        hands.RightHand.transform.SetParent(hands.transform, false);
        hands.LeftHand.transform.SetParent(hands.transform, false);
        // A viewbob is added only when the scene has none, and it gets the two hand references
        // through private fields.
        if (hands.viewbob == null)
        {
            hands.viewbob = hands.gameObject.AddComponent<GrabsiumViewbob>();
            Set(hands.viewbob, "rightHandRef", hands.RightHand);
            Set(hands.viewbob, "leftHandRef", hands.LeftHand);
        }
        // The hands' Start runs before the viewbob's, which makes these.
        hands.viewbob.rightHandInfo ??= new ViewbobHandInfo(hands.RightHand, HandType.Right);
        hands.viewbob.leftHandInfo ??= new ViewbobHandInfo(hands.LeftHand, HandType.Left);
        // The extra-animation image is created only when the rig lacks one.
        if (hands.extraViewmodelAnim == null)
            hands.extraViewmodelAnim = new GameObject("Extra", typeof(RawImage)).GetComponent<RawImage>();
        return hands;
    }

    // An interactable with a collider and one outlined mesh, built inactive so its fields are set before Awake.
    internal static T Place<T>(Vector3 at, System.Action<T> setup = null) where T : Interactable
    {
        var go = new GameObject(typeof(T).Name, typeof(BoxCollider));
        go.SetActive(false);
        go.transform.position = at;
        var mesh = new GameObject("Mesh", typeof(MeshRenderer));
        mesh.transform.SetParent(go.transform, false);
        var interactable = go.AddComponent<T>();
        // Exactly one child renderer is outlined, and tests read it back as outlineMeshes[0].
        interactable.outlineMeshes = new[] { mesh.GetComponent<MeshRenderer>() };
        setup?.Invoke(interactable);
        go.SetActive(true);
        return interactable;
    }

    internal static void Frames(int n) { for (int i = 0; i < n; i++) EngineLoop.Step(); }

    /// <summary>
    /// The press is held for two frames, then released, then left for 30 frames so the use has
    /// settled before counters are read.
    /// </summary>
    internal static void Click()
    {
        var interact = InputManager.Instance.Input.Player.Interact;
        interact.Press();
        Frames(2);
        interact.Release();
        Frames(30);
    }

    [Fact]
    public void AimingOutlinesClickingUsesAndAimingAwayResets()
    {
        Rig();
        // The button object stays on layer 8 while its mesh starts on layer 5.
        var button = Place<GenericInteractable>(Ahead, b => b.gameObject.layer = 8);
        var mesh = button.outlineMeshes[0].gameObject;
        mesh.layer = 5;
        int used = 0;
        button.onInteract.AddListener(() => used++);
        Frames(10);
        // While the button is aimed at, its mesh moves to layer 13. Aiming away puts the mesh back
        // on 5 and leaves the object's own layer 8 unchanged.
        Assert.Equal(13, mesh.layer);
        Assert.True(PlayerData.instace.lookingAtInteractable);

        Click();
        Assert.Equal(1, used);

        button.transform.position = new Vector3(10f, 1.84f, 1.5f);
        Frames(2);
        Assert.Equal(5, mesh.layer);
        Assert.Equal(8, button.gameObject.layer);
        Assert.False(PlayerData.instace.lookingAtInteractable);
    }

    [Fact]
    public void KeyedInteractableIsLockedWithoutTheKeyAndOpensWithIt()
    {
        var hands = Rig();
        // The key viewmodel's constant serves both as the door's hand and as the viewmodel queued
        // on the left hand.
        int keyHand = ViewmodelIndex.GetViewmodelConstant(Viewmodel.UIIV_Key);
        var door = Place<GenericInteractable>(Ahead, d =>
        {
            Set(d, "needsKey", true);
            Set(d, "keyNum", 4);
            Set(d, "useLeftHand", true);
            d.viewmodelIndex = keyHand;
        });
        int opened = 0, locked = 0;
        door.onInteract.AddListener(() => opened++);
        door.onLockedInteract.AddListener(() => locked++);
        Frames(10);
        Assert.True(door.IsLocked());
        Click();
        // Without the key, a click fires only the locked event.
        Assert.Equal((0, 1), (opened, locked));

        door.transform.position = new Vector3(10f, 1.84f, 1.5f);
        Frames(20);
        // The door is moved out of aim first. Then queuing the key viewmodel on the left hand with
        // number 4, which matches keyNum, makes IsLocked false.
        hands.AddViewmodelToQueue(keyHand, HandType.Left, 4);
        Assert.False(door.IsLocked());
        door.transform.position = Ahead;
        // Sixty frames back in aim before the second click, which then fires only the open event.
        Frames(60);
        Click();
        Assert.Equal((1, 1), (opened, locked));
    }

    // Torch hides the Start of Interactable and GenericInteractable with its own.
    [Fact]
    public void SubclassWithItsOwnStartReachesLeftAndKeepsItsLayer()
    {
        var hands = Rig();
        var light = new GameObject("Light");
        light.SetActive(false);
        var torch = Place<Torch>(Ahead, t => { Set(t, "lightObject", light); Set(t, "useLeftHand", true); t.gameObject.layer = 8; });
        Frames(3);
        // Three frames of aiming with useLeftHand set put a click-interact viewmodel in the left
        // hand.
        Assert.IsType<DynamicClickInteractViewmodel>(hands.leftHand);
        torch.transform.position = new Vector3(10f, 1.84f, 1.5f);
        Frames(2);
        // Aiming away must leave the torch on its layer 8.
        Assert.Equal(8, torch.gameObject.layer);
    }

    static KeyItem Key(int code)
    {
        var key = ScriptableObject.CreateInstance<KeyItem>();
        key.keycode = code;
        return key;
    }

    [Fact]
    public void KeyPickupAddsItsKeyOnce()
    {
        var inventory = new GameObject("Inventory").AddComponent<InventoryController>();
        var pickup = Place<KeyPickup>(Ahead, p => p.keyItem = Key(2));
        int picked = 0;
        pickup.onPickup.AddListener(() => picked++);
        // One frame after Interact, the destroyed pickup compares equal to null, because Unity
        // destroys objects at the end of the frame.
        pickup.Interact();
        EngineLoop.Step();
        Assert.True(inventory.HasKey(2));
        Assert.Single(inventory.items);
        Assert.Equal(1, picked);
        Assert.True(pickup == null);
    }

    [Fact]
    public void FloppyDiskHidesItsObjectsAndIsAddedOnce()
    {
        var inventory = new GameObject("Inventory").AddComponent<InventoryController>();
        var gate = Place<FloppyDiskGateController>(new Vector3(5f, 0f, 5f));
        var screen = new GameObject("Screen");
        // The screen object is created active and handed to the pickup, and the gate gets the
        // pickup in its list.
        var floppy = Place<FloppyDiskPickup>(Ahead, f => { f.keyItem = Key(7); Set(f, "ObjectsToEnable", new[] { screen }); });
        Set(gate, "floppyDiskPickups", new System.Collections.Generic.List<FloppyDiskPickup> { floppy });
        EngineLoop.Step();
        // After one frame the screen is inactive.
        Assert.False(screen.activeSelf);

        floppy.Interact();
        Assert.Single(inventory.items);
        Assert.True(screen.activeSelf);
        // After the pickup, the disk reports that it can no longer be used.
        Assert.False(floppy.CanInteract);
    }

    [Fact]
    public void KeyViewmodelUseUnlocksWithTheKey()
    {
        var inventory = new GameObject("Inventory").AddComponent<InventoryController>();
        var lockObject = Place<KeyViewmodelUse>(Ahead, k => { Set(k, "isLocked", true); Set(k, "keyNum", 3); });
        int unlocked = 0;
        lockObject.onUnlock.AddListener(() => unlocked++);
        // Without key 3 in the inventory Interact does not unlock. After adding the key, the same
        // call unlocks exactly once.
        lockObject.Interact();
        Assert.Equal(0, unlocked);
        inventory.AddItem(Key(3));
        lockObject.Interact();
        Assert.Equal(1, unlocked);
    }

    [Fact]
    public void GlobePlaysItsFmodSoundWithoutTheLegacyClip()
    {
        var sound = FMODUnity.EventReference.Find("event:/SFX/Globe Spin");
        var globe = Place<EarthGlobeInteractable>(Ahead, g => { Set(g, "interactRef", sound); Set(g, "soundLocation", g.transform); });
        globe.Interact();
        // The live instance count of the event description shows the sound started once.
        FMODUnity.RuntimeManager.GetEventDescription(sound).getInstanceCount(out int playing);
        Assert.Equal(1, playing);
    }

    [Fact]
    public void GlobeStaysUsableAfterAFastPush()
    {
        var sound = FMODUnity.EventReference.Find("event:/SFX/Globe Spin");
        var globe = Place<EarthGlobeInteractable>(Ahead, g => { Set(g, "interactRef", sound); Set(g, "soundLocation", g.transform); Set(g, "rotationObject", g.gameObject); });
        // Eight uses 0.1 s apart make a fast push. The private calculatedPitch, read through
        // reflection, must then be at least 1.
        for (int i = 0; i < 8; i++)
        {
            globe.Interact();
            EngineLoop.Run(0.1f);
        }
        Assert.True(Get<float>(globe, "calculatedPitch") >= 1f);
        Assert.True(globe.CanInteract);
    }

    [Fact]
    public void BookSwapsItsHandWhenOpenedAndClosed()
    {
        var book = Place<BookInteractable>(Ahead, b => Set(b, "animator", b.gameObject.AddComponent<Animator>()));
        book.Interact();
        // Opening gives the book the grab viewmodel index, and closing gives it the slap one.
        Assert.Equal(ViewmodelIndex.FindIndex(Viewmodel.DEPRICATED_CIV_Grab), book.GetViewmodel());
        book.Interact();
        Assert.Equal(ViewmodelIndex.FindIndex(Viewmodel.CIV_Slap), book.GetViewmodel());
    }

    [Fact]
    public void AxeObjectWithoutTheAxeLeavesTheHandBareAndHoldingOpensTheHandMenu()
    {
        var hands = Rig();
        // The axe option is switched on in the hand menu before the axe object is placed.
        HandMenuController.instance.SetMenuOptionState(HandMenuOptionType.Axe, true);
        Place<GenericInteractable>(Ahead, t => t.viewmodelIndex = ViewmodelIndex.GetViewmodelConstant(Viewmodel.AXE_Axe));
        Frames(30);
        // After 30 frames of aiming at the axe object, the right hand is still the plain
        // RightHandViewmodel.
        Assert.IsType<RightHandViewmodel>(hands.rightHand);
        // The mouse button is pressed and never released; 60 frames of holding bring the hand menu
        // into the right hand.
        Input.PressKey(KeyCode.Mouse0);
        Frames(60);
        Assert.IsType<HandMenuViewmodel>(hands.rightHand);
    }
}
