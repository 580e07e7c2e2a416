/*
 * Play-mode tests for the interactive set pieces: a keypad safe, the gauge-and-valve puzzle and a
 * vending machine. Each test wires a controller's private fields and drives it through its public
 * button or interact methods. It then runs the engine for set times and checks screen text and
 * colour, button interactability, animator flags, gauge angles, audio and spawned objects. Source,
 * MakeGauge and MakeValve build the puzzle's parts, so one controller can be wired to three gauges
 * and two valves.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

public class SetPieceTests : GameTest
{
    [Fact]
    public void TheSafeOpensItsDoorForTheRightCode()
    {
        var safe = new GameObject("Safe").AddComponent<SafeController>();
        var door = new GameObject("DoorPivot").AddComponent<Animator>();
        var screen = new GameObject("Screen").AddComponent<TextMeshProUGUI>();
        var button = new GameObject("Button1").AddComponent<GenericInteractable>();
        Set(safe, "doorPivotAnimator", door);
        Set(safe, "correctPass", "1738");
        Set(safe, "tmpText", screen);
        Set(safe, "buttons", new List<GenericInteractable> { button });
        EngineLoop.Step();
        // The screen starts as four asterisks and echoes each digit pressed.
        Assert.Equal("****", screen.text);

        foreach (int digit in new[] { 1, 7, 3, 8 }) safe.PressButton(digit);
        Assert.Equal("1738", screen.text);
        // Trying the code locks the buttons. At 0.6 s the screen is green but the door is still
        // closed. By 2.1 s the door is open, Opened is logged, and the screen and buttons are back
        // to their starting state.
        safe.TryOpenSafe();
        Assert.False(button.CanInteract);
        EngineLoop.Run(0.6f);
        Assert.Equal(Color.green, screen.color);
        Assert.False(door.GetBool("Open"));

        EngineLoop.Run(1.5f);
        Assert.True(door.GetBool("Open"));
        Assert.Contains("Opened", Logs);
        Assert.Equal("****", screen.text);
        Assert.Equal(Color.white, screen.color);
        Assert.True(button.CanInteract);
    }

    static AudioSource Source(string name, out AudioClip clip)
    {
        // A one-second mono clip: 44100 samples at 44100 Hz.
        clip = AudioClip.Create(name, 44100, 1, 44100, false);
        return new GameObject(name).AddComponent<AudioSource>();
    }

    static GaugeController MakeGauge(GaugePuzzleController puzzle)
    {
        var gauge = new GameObject("Gauge").AddComponent<GaugeController>();
        Set(gauge, "gaugePuzzleController", puzzle);
        Set(gauge, "objectToRotate", new GameObject("Needle"));
        Set(gauge, "shakePipe", new GameObject("Pipe").AddComponent<ObjectShake>());
        var bar = new GameObject("Bar").AddComponent<VerticalBarController>();
        Set(bar, "startPos", new GameObject("Bottom").transform);
        Set(bar, "endPos", new GameObject("Top").transform);
        Set(bar, "pointerObject", new GameObject("Pointer"));
        Set(gauge, "verticalBarController", bar);
        // Puzzle mode with a target angle of 0.95, the angle every gauge holds before the valves
        // act and returns to after the reset below.
        gauge.puzzleMode = true;
        gauge.targetAngle = 0.95f;
        return gauge;
    }

    static GaugeValveInteractable MakeValve(GaugePuzzleController puzzle, params GaugeData[] gauges)
    {
        var valveObject = new GameObject("Valve");
        // The valve is built inactive so its fields, including the gauge list, are set before it
        // wakes.
        valveObject.SetActive(false);
        var valve = valveObject.AddComponent<GaugeValveInteractable>();
        valve.viewmodelIndex = 0;
        var plastic = new GameObject("Plastic").AddComponent<MeshRenderer>();
        plastic.material = new Material(Shader.Find("Standard"));
        var light = new GameObject("Light").AddComponent<Light>();
        // The light is a child of the valve, so GetComponentInChildren finds it in the test.
        light.transform.SetParent(valve.transform, false);
        Set(valve, "gaugePuzzleController", puzzle);
        Set(valve, "onOffLight", light.gameObject);
        Set(valve, "outerPlasticObject", plastic.gameObject);
        Set(valve, "isOnLightColor", Color.green);
        Set(valve, "isOffLightColor", Color.red);
        Set(valve, "gaugeData", new List<GaugeData>(gauges));
        valveObject.SetActive(true);
        return valve;
    }

    [Fact]
    public void AValveDrivesGaugesIntoTheRedZoneAndOverPushingResetsThemWithSteam()
    {
        new GameObject("SoundManager").AddComponent<SoundManager>();
        var puzzleObject = new GameObject("GaugePuzzle");
        puzzleObject.SetActive(false);
        var puzzle = puzzleObject.AddComponent<GaugePuzzleController>();
        var pivot = new GameObject("DoorPivot");
        var door = new GameObject("Door", typeof(Rigidbody));
        door.transform.SetParent(pivot.transform, false);
        var steam = new List<VisualEffect>();
        for (int i = 0; i < 4; i++) steam.Add(new GameObject("Steam").AddComponent<VisualEffect>());
        Set(puzzle, "respawnTrigger", new GameObject("Kill").AddComponent<RespawnTrigger>());
        Set(puzzle, "respawnTriggerAntiSoftlock", new GameObject("AntiSoftlock"));
        Set(puzzle, "puzzleDoorPivot", pivot);
        Set(puzzle, "puzzleDoorObject", door);
        Set(puzzle, "steamEffects", steam);
        Set(puzzle, "shakingGauges", new List<GaugeController>());
        // Three audio tiers. The loop names each source and clip field by number, from
        // audioSource1 to audioSource3 and from lvl1ShakingAudio to lvl3ShakingAudio.
        var tiers = new AudioSource[3];
        for (int i = 0; i < 3; i++)
        {
            tiers[i] = Source("Shake" + (i + 1), out var clip);
            Set(puzzle, "audioSource" + (i + 1), tiers[i]);
            Set(puzzle, "lvl" + (i + 1) + "ShakingAudio", clip);
        }
        var a = MakeGauge(puzzle);
        var b = MakeGauge(puzzle);
        var c = MakeGauge(puzzle);
        Set(puzzle, "gaugeControllers", new List<GaugeController> { a, b, c });
        // valve moves a and b by 1.5 each, while overValve moves only a, by 0.5.
        var valve = MakeValve(puzzle, new GaugeData { gaugeController = a, gaugeChangeAmount = 1.5f }, new GaugeData { gaugeController = b, gaugeChangeAmount = 1.5f });
        var overValve = MakeValve(puzzle, new GaugeData { gaugeController = a, gaugeChangeAmount = 0.5f });
        Set(puzzle, "gaugeValveInteractables", new List<GaugeValveInteractable> { valve, overValve });
        puzzleObject.SetActive(true);
        EngineLoop.Step();

        // Two gauges in the red zone: shaking tier 2 and the door pivot jitters.
        valve.Interact();
        EngineLoop.Step();
        // Each gauge moved by the valve goes from 0.95 to 0.95 - 1.5 = -0.55, and c, untouched,
        // stays at 0.95.
        Assert.Equal(-0.55f, a.storedAngle, 3);
        Assert.Equal(-0.55f, b.storedAngle, 3);
        Assert.Equal(0.95f, c.storedAngle, 3);
        Assert.Equal(Color.green, valve.GetComponentInChildren<Light>().color);
        // With two gauges shaking, tiers 1 and 2 play and tier 3 stays silent, and the valve's
        // light has turned green.
        Assert.True(tiers[0].isPlaying && tiers[1].isPlaying);
        Assert.False(tiers[2].isPlaying);
        Assert.NotEqual(Vector3.zero, pivot.transform.position);

        // Gauge a pushed past -0.95: every gauge goes back to 0.95, the shaking stops and 2 to 4 steam effects burst.
        overValve.Interact();
        // Gauge a goes from -0.55 to -0.55 - 0.5 = -1.05.
        EngineLoop.Run(1f);
        Assert.All(new[] { a, b, c }, g => Assert.Equal(0.95f, g.storedAngle));
        Assert.All(tiers, t => Assert.False(t.isPlaying));
        Assert.Equal(Vector3.zero, pivot.transform.position);
        // Between 2 and 4 of the 4 steam effects, inclusive, must have received OnPlay, and the
        // puzzle must not count as solved.
        Assert.InRange(steam.FindAll(v => v.sentEvents.Contains("OnPlay")).Count, 2, 4);
        Assert.False(puzzle.puzzleIsSolved);
    }

    [Fact]
    public void TheVendingMachineSellsAStockedCodeAndDropsTheGoods()
    {
        var machine = new GameObject("VendingMachine").AddComponent<VendingMachineInteractable>();
        var screen = new GameObject("Screen").AddComponent<TextMeshProUGUI>();
        var button = new GameObject("Button").AddComponent<GenericInteractable>();
        var spawnPoint = new GameObject("Tray").transform;
        spawnPoint.position = new Vector3(1f, 0.2f, 0f);
        var stock = new GameObject("FrontSoda");
        Set(machine, "tmpText", screen);
        Set(machine, "allButtons", new List<GenericInteractable> { button });
        Set(machine, "goodsSpawnPoint", spawnPoint);
        // A single stocked item with code 12 and one front-stock object that must be gone after
        // the sale.
        Set(machine, "spawnableGoods", new[] { new SpawnableGoods { numberCombination = "12", goodsPrefab = new GameObject("Soda"), visableStock = new List<GameObject> { stock } } });

        machine.PressNumberButton(1);
        machine.PressNumberButton(2);
        Assert.Equal("12", screen.text);
        // Confirming locks the buttons. By 1.1 s the screen is blank, and by 1.6 s it reads VALID.
        machine.ConfirmPurchaseAndDropGoods();
        Assert.False(button.CanInteract);
        EngineLoop.Run(1.1f);
        Assert.Equal("", screen.text);
        EngineLoop.Run(0.5f);
        Assert.Equal("VALID", screen.text);

        // After the shake the goods drop at the tray and the front stock is gone.
        EngineLoop.Run(1.5f);
        // By 3.1 s the stock object is destroyed, which Unity's == null reports as true. The clone
        // stands at the tray, and the machine is back at the origin after shaking.
        Assert.True(stock == null);
        Assert.Equal(spawnPoint.position, GameObject.Find("Soda(Clone)").transform.position);
        Assert.Equal(Vector3.zero, machine.transform.position);
        Assert.Equal("VALID", screen.text);
        // At 5.1 s the buttons work again and the screen is cleared.
        EngineLoop.Run(2f);
        Assert.True(button.CanInteract);
        Assert.Equal("", screen.text);

        Set(machine, "normalButtons", new List<GenericInteractable>());
        Set(machine, "piObject", new GameObject("Pi"));
        // digit - '0' turns each character into its number. Ten digits of pi are entered with
        // piObject set, and 11.5 s later the machine is idle again.
        foreach (char digit in "3141592653") machine.PressNumberButton(digit - '0');
        machine.ConfirmPurchaseAndDropGoods();
        Assert.False(button.CanInteract);
        EngineLoop.Run(11.5f);
        Assert.True(button.CanInteract);
        Assert.Equal("", screen.text);
    }
}
