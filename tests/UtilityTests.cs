/*
 * Unit tests for several scene helper components: each test builds bare GameObjects, fills private
 * fields by name through the base class's Set and Get, then drives time with EngineLoop and checks
 * the counts or states that result. Listeners on UnityEvent fields count or record each firing, so
 * the asserts pin both whether and when an event fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class UtilityTests : GameTest
{
    [Fact]
    public void AndGateFiresOnTheInputThatCompletesItAndOnTheOneThatBreaksIt()
    {
        var gate = new GameObject("Gate").AddComponent<LogicGate>();
        // Both inputs start false, so the gate begins invalid and the first SetBoolTrue alone must
        // not fire either event.
        Set(gate, "inputs", new List<bool> { false, false });
        // Enabling debug output is what lets the Logs assertion below find the valid message.
        Set(gate, "printDebugMessages", true);
        int valid = 0, invalid = 0;
        Get<UnityEvent>(gate, "onValidInputs").AddListener(() => valid++);
        Get<UnityEvent>(gate, "onInvalidInputs").AddListener(() => invalid++);
        EngineLoop.Step();

        gate.SetBoolTrue(0);
        Assert.Equal((0, 0), (valid, invalid));
        // Only the input that makes every entry true fires onValidInputs; turning one back false
        // afterwards fires onInvalidInputs once.
        gate.SetBoolTrue(1);
        Assert.Equal((1, 0), (valid, invalid));
        Assert.Contains("On Valid Inputs called", Logs);
        gate.SetBoolFalse(0);
        Assert.Equal((1, 1), (valid, invalid));
    }

    [Fact]
    public void TimedEventsFireEachAfterTheDelayFromThePreviousOne()
    {
        var action = new GameObject("Timed").AddComponent<TimedEventAction>();
        var fired = new List<string>();
        TimedEvent At(float time, string name)
        {
            var e = new TimedEvent { time = time, timedEvent = new UnityEvent() };
            e.timedEvent.AddListener(() => fired.Add(name));
            return e;
        }
        // Times are given out of order on purpose: A fires at 0, B 2 seconds after A, then C 1
        // second after B, so C lands near 3 seconds rather than at 1.
        Set(action, "events", new[] { At(0, "A"), At(2, "B"), At(1, "C") });
        EngineLoop.Step();

        action.TriggerEvent();
        Assert.Equal(new[] { "A" }, fired);
        // 2.1 seconds covers B's 2-second delay with margin, but not C's extra second.
        EngineLoop.Run(2.1f);
        Assert.Equal(new[] { "A", "B" }, fired);
        EngineLoop.Run(1f);
        Assert.Equal(new[] { "A", "B", "C" }, fired);
    }

    [Fact]
    public void SpawnerToggleStopsTheRepeatingSpawn()
    {
        var prefab = new GameObject("Goods") { tag = "Spawned" };
        var spawner = new GameObject("Spawner").AddComponent<Spawner>();
        Set(spawner, "objectToSpawn", new List<GameObject> { prefab });
        Set(spawner, "spawnRepeatedly", true);
        Set(spawner, "spawnCooldown", 1f);
        Set(spawner, "spawnPos", spawner.transform);
        // The prefab itself carries the tag, so one is subtracted to count only the copies.
        int Spawned() => GameObject.FindGameObjectsWithTag("Spawned").Length - 1;

        // With a 1-second cooldown, 1.5 seconds is expected to yield two spawns, at the start and
        // after one second.
        EngineLoop.Run(1.5f);
        Assert.Equal(2, Spawned());
        // Toggling is expected to spawn one copy at once and then keep the repeat running, giving
        // a fourth copy within the next 1.5 seconds.
        spawner.ToggleSpawn();
        Assert.Equal(3, Spawned());
        EngineLoop.Run(1.5f);
        Assert.Equal(4, Spawned());
        // After the second toggle, three seconds pass with no new copies.
        spawner.ToggleSpawn();
        EngineLoop.Run(3f);
        Assert.Equal(4, Spawned());
    }

    [Fact]
    public void CeilingFanTogglesOnAndOff()
    {
        var fan = new GameObject("Fan").AddComponent<CeelingFanController>();
        Set(fan, "rotationPointObject", new GameObject("Blades"));
        EngineLoop.Step();

        fan.ToggleFanOnOff();
        Assert.True(fan.isOn);
        EngineLoop.Run(2.5f);
        // After 2.5 seconds switched on, the speed is expected to be exactly 25; after switching
        // off for as long, it is expected back at exactly 0.
        Assert.Equal(25f, Get<float>(fan, "currentRotationSpeed"));

        fan.ToggleFanOnOff();
        Assert.False(fan.isOn);
        EngineLoop.Run(2.5f);
        Assert.Equal(0f, Get<float>(fan, "currentRotationSpeed"));
    }

    [Fact]
    public void EnableDelayActionReenablesTheObjectsAndFiresOnEnable()
    {
        var action = new GameObject("Delay").AddComponent<GenericEnableDelayAction>();
        var lamp = new GameObject("Lamp");
        Set(action, "objectsToEnableDelay", new List<GameObject> { lamp });
        int enabled = 0;
        Get<UnityEvent>(action, "onEnable").AddListener(() => enabled++);

        action.DisableAction();
        Assert.False(lamp.activeSelf);
        // 2.1 seconds is just past the delay this test expects before the lamp comes back on.
        EngineLoop.Run(2.1f);
        Assert.True(lamp.activeSelf);
        Assert.Equal(1, enabled);
    }

    [Fact]
    public void HideSectionHidesOneSectionAndShowsTheOther()
    {
        var hideSection = new GameObject("Hide").AddComponent<HideSection>();
        var shown = new GameObject("Shown");
        var hidden = new GameObject("Hidden");
        hidden.SetActive(false);
        Set(hideSection, "hideSection", shown);
        Set(hideSection, "showSection", hidden);

        hideSection.OnTriggerHide();
        Assert.False(shown.activeSelf);
        Assert.True(hidden.activeSelf);
    }

    [Fact]
    public void GenericTriggerFiresAgainAfterBeingSwitchedOffDuringItsCooldown()
    {
        var trigger = new GameObject("Trigger", typeof(BoxCollider)).AddComponent<GenericTrigger>();
        Set(trigger, "hasCooldown", true);
        Set(trigger, "cooldown", 1f);
        trigger.onEnterTrigger = new UnityEvent();
        int entered = 0;
        trigger.onEnterTrigger.AddListener(() => entered++);
        var player = new GameObject("Player", typeof(CapsuleCollider)) { tag = "Player" };
        EngineLoop.Step();

        // SendMessage calls OnTriggerEnter by name, simulating the player entering without any
        // physics step.
        trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        // Toggling the object inside the 1-second cooldown must not leave the trigger locked, so
        // the second entry still counts.
        trigger.gameObject.SetActive(false);
        trigger.gameObject.SetActive(true);
        EngineLoop.Run(2f);
        trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(2, entered);
    }
}
