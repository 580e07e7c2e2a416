/*
 * Covers interactable doors. The hinged Door swings a separate leaf between its rotation clamps.
 * GenericDoor fires its event and keeps its lock, locked-animation and use-once rules. The drawer
 * slides, and the inverted tower door enters its starting state. Interactions are called directly
 * or through the InteractionTests click helpers, and the engine loop supplies the time the motion
 * needs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using Xunit;

public class DoorTests : GameTest
{
    [Fact]
    public void DoorInteractionFiresOnceAndSwingsItsLeafOpenThenClosed()
    {
        FirstScene.Build();
        // The player's transform is set on PlayerData explicitly, so the door has a player
        // reference.
        PlayerData.instace.playerTransform = FirstScene.Player.transform;
        var leaf = new GameObject("Leaf", typeof(BoxCollider));
        var door = new GameObject("Hinge").AddComponent<Door>();
        // With scriptIsOnDoor false, the leaf object is the one that turns. The test expects a yaw
        // of 90 when open and 0 when shut.
        Set(door, "scriptIsOnDoor", false);
        Set(door, "doorObject", leaf);
        Set(door, "rotationClamps", new Vector2(0f, 90f));
        int fired = 0;
        door.onInteract = new UnityEvent();
        door.onInteract.AddListener(() => fired++);
        EngineLoop.Step();

        door.Interact();
        Assert.Equal(1, fired);
        EngineLoop.Run(3f);
        Assert.Equal(90f, leaf.transform.localEulerAngles.y, 1);
        Assert.True(door.isCurrentlyOpen);

        door.Interact();
        EngineLoop.Run(3f);
        // Euler angles come back in the range 0 to 360, so DeltaAngle maps 360 to 0 before the
        // comparison.
        Assert.Equal(0f, Mathf.DeltaAngle(0f, leaf.transform.localEulerAngles.y), 1);
        Assert.False(door.isCurrentlyOpen);
    }

    [Fact]
    public void GenericDoorRunsItsOnInteractOncePerClick()
    {
        InteractionTests.Rig();
        var pivot = new GameObject("Pivot");
        pivot.transform.position = InteractionTests.Ahead;
        // The door is placed under a pivot and keeps its world position.
        var door = InteractionTests.Place<GenericDoor>(InteractionTests.Ahead, d => d.transform.SetParent(pivot.transform, true));
        int fired = 0;
        door.onInteract.AddListener(() => fired++);
        InteractionTests.Frames(10);

        InteractionTests.Click();
        Assert.Equal(1, fired);
    }

    [Fact]
    public void UseOnceDoorTriedWhileLockedOpensOnceUnlocked()
    {
        FirstScene.Build();
        PlayerData.instace.playerTransform = FirstScene.Player.transform;
        var pivot = new GameObject("Pivot");
        var go = new GameObject("Door", typeof(BoxCollider), typeof(Animator));
        go.SetActive(false);
        go.transform.SetParent(pivot.transform, false);
        var door = go.AddComponent<GenericDoor>();
        door.locked = true;
        Set(door, "hasLockedAnimation", true);
        Set(door, "animatorShouldEnableInteract", true);
        Set(door, "useOnce", true);
        go.SetActive(true);
        EngineLoop.Step();

        // The locked clip plays and its animation event hands interaction back.
        door.Interact();
        // Trying the locked door is expected to block interaction until the animation event hands
        // it back. After UnlockDoor, interaction is available.
        Assert.False(door.CanInteract);
        door.AnimationEnableInteract();
        door.UnlockDoor();
        Assert.True(door.CanInteract);

        // Used once, the door stays shut to interaction.
        door.Interact();
        // The open bool is set. With useOnce, the animation event no longer re-enables
        // interaction.
        Assert.True(go.GetComponent<Animator>().GetBool("open"));
        door.AnimationEnableInteract();
        Assert.False(door.CanInteract);
    }

    [Fact]
    public void DrawerSlidesOutAndBackIn()
    {
        var drawer = new GameObject("Drawer").AddComponent<DrawerInteract>();
        Set(drawer, "outMostPos", 0.3f);
        Set(drawer, "innerMostPos", -0.3f);
        EngineLoop.Step();

        drawer.Interact();
        EngineLoop.Run(1.2f);
        // The drawer opens to outMostPos 0.3 and is expected to close back to 0, not to
        // innerMostPos.
        Assert.Equal(0.3f, drawer.transform.localPosition.x, 3);
        Assert.True(drawer.CanInteract);

        drawer.Interact();
        EngineLoop.Run(1.2f);
        Assert.Equal(0f, drawer.transform.localPosition.x, 3);
    }

    [Fact]
    public void InvertedTowerDoorEntersItsStartingState()
    {
        var go = new GameObject("TowerDoor");
        go.SetActive(false);
        var door = go.AddComponent<InvertedTowerDoor>();
        // Every list and object that the Tentacles state touches is supplied before activation,
        // and the stigmata handle is given an onInteract event.
        door.state = InvertedTowerDoor.DoorStates.Tentacles;
        door.volumeProfile = ScriptableObject.CreateInstance<VolumeProfile>();
        door.tentacles = new List<Renderer>();
        door.BarnacleBurningParticleSystems = new List<ParticleSystem>();
        door.barnaclePhysics = new List<EnablePhysics>();
        door.Handles = new List<PopIn>();
        door.endInteractable = new GameObject("End");
        door.endTeleport = new GameObject("Teleport");
        door.tentacleInteractable = new GameObject("TentacleInteractable");
        door.barnacleInteractable = new GameObject("BarnacleInteractable");
        door.correctHandlePool = new List<GenericInteractable> { new GameObject("Handle").AddComponent<GenericInteractable>() };
        var stigmata = new GameObject("StigmataHandle").AddComponent<GenericInteractable>();
        stigmata.onInteract = new UnityEvent();
        door.correctStigmataHandlePool = new List<GameObject> { stigmata.gameObject };
        go.SetActive(true);
        EngineLoop.Step();

        // Entering Tentacles is expected to activate the tentacle interactable.
        Assert.True(door.tentacleInteractable.activeSelf);
    }
}
