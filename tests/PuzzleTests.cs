/*
 * Checks puzzle pieces driven by a light beam, an abacus, a rotating pillar and a maze room. Beam
 * and Box build a reflecting beam and tagged colliders; the beam tests then run the engine and
 * read lit state, power state and UnityEvent counts. The other tests set fields by name, call the
 * same entry points a player's interaction would, and compare transforms or teleport targets
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PuzzleTests : GameTest
{
    static GameObject Box(string name, Vector3 position, string tag)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        // The BoxCollider gives the beam something to hit.
        go.AddComponent<BoxCollider>();
        return go;
    }

    static ReflectiveLightBeamController Beam()
    {
        var beam = new GameObject("Beam").AddComponent<ReflectiveLightBeamController>();
        // ~0 sets every bit of the mask, so the beam checks all layers; only objects tagged Target
        // count as targets.
        Set(beam, "hitLayers", (LayerMask)~0);
        beam.targetTags = new List<string> { "Target" };
        return beam;
    }

    [Fact]
    public void PlanetPuzzleSolvesOnceWhenTheBeamReachesTheTarget()
    {
        Beam();
        var mirror = Box("Planet", new Vector3(0, 0, 5), "Mirror");
        // The planet doubles as a mirror 5 m ahead of the beam, turned 90° on y. The target sits 5
        // m to its side and starts inactive, so the planet can be lit before anything is solved.
        mirror.transform.rotation = Quaternion.Euler(0, 90, 0);
        var planet = mirror.AddComponent<PlanetReceiver>();
        var target = Box("Target", new Vector3(5, 0, 5), "Target");
        target.SetActive(false);
        var manager = new GameObject("Planets").AddComponent<PlanetSystemManager>();
        int solved = 0;
        manager.OnPuzzleSolved.AddListener(() => solved++);

        EngineLoop.Run(0.5f);
        Assert.True(planet.IsLit());
        Assert.Equal(0, solved);

        target.SetActive(true);
        EngineLoop.Run(0.5f);
        // Activating the target must solve the puzzle exactly once, even though the beam keeps
        // reaching it over many frames.
        Assert.Equal(1, solved);
    }

    [Fact]
    public void LitPowerSourceTurnsItsDevicesOnOnce()
    {
        Beam();
        // An Untagged source 5 m ahead is hit directly, and one onTurnOn is expected while it
        // stays lit.
        var source = Box("Source", new Vector3(0, 0, 5), "Untagged").AddComponent<PowerSource>();
        var device = new GameObject("Device").AddComponent<GenericRequireElectricity>();
        device.powerSource = source;
        int on = 0, off = 0;
        device.onTurnOn.AddListener(() => on++);
        device.onTurnOff.AddListener(() => off++);

        EngineLoop.Run(0.5f);
        Assert.Equal(1, on);
        Assert.True(source.getIsTurnedOn);

        source.gameObject.SetActive(false);
        EngineLoop.Run(0.2f);
        Assert.False(source.getIsTurnedOn);
        // Disabling the source turns it off but must not raise onTurnOn again.
        Assert.Equal(1, on);
    }

    [Fact]
    public void AbacusBeadPushesTheBeadsBeforeItAcrossAndBack()
    {
        var abacus = new GameObject("Abacus").AddComponent<AbacusController>();
        var beads = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            var bead = new GameObject("Bead" + i).AddComponent<AbacusBeadInteractable>();
            // beadInRow gives each bead its place in the row, 0 to 2, and each move covers
            // beadMoveDistance 2.
            Set(bead, "beadInRow", i);
            beads.Add(bead.gameObject);
        }
        Set(abacus, "beads", beads);
        Set(abacus, "beadMoveDistance", 2f);
        EngineLoop.Step();

        beads[1].GetComponent<AbacusBeadInteractable>().Interact();
        // Interacting with bead 1 moves it and bead 0 before it to x = 2, leaving bead 2 at 0;
        // bead 0 is then no longer on the left side.
        Assert.Equal(new[] { 2f, 2f, 0f }, beads.ConvertAll(b => b.transform.localPosition.x));
        Assert.False(beads[0].GetComponent<AbacusBeadInteractable>().isOnLeftSide);

        beads[0].GetComponent<AbacusBeadInteractable>().Interact();
        // Interacting with bead 0 brings only that bead back to 0, while bead 1 stays across.
        Assert.Equal(new[] { 0f, 2f, 0f }, beads.ConvertAll(b => b.transform.localPosition.x));
        Assert.True(beads[0].GetComponent<AbacusBeadInteractable>().isOnLeftSide);
    }

    [Fact]
    public void PillarPanelBrakesOntoAStopWithTheClawInStep()
    {
        var pillar = new GameObject("Pillar").transform;
        var claw = new GameObject("Claw").transform;
        claw.position = new Vector3(2f, 0f, 0f);
        var panel = new GameObject("Panel").AddComponent<PillarControlPanel>();
        Set(panel, "pillarSegment", pillar);
        Set(panel, "clawBranch", claw);
        Set(panel, "commonPivot", new GameObject("Pivot").transform);
        Set(panel, "screenShake", new PerlinShake.Params());
        int stopped = 0;
        panel.OnRotationStopped = new UnityEngine.Events.UnityEvent();
        panel.OnRotationStopped.AddListener(() => stopped++);
        EngineLoop.Step();

        // The first interaction starts the pillar turning, and the second, 4 s later, starts
        // braking; 10 s is left for it to settle.
        panel.OnPanelInteracted(0);
        EngineLoop.Run(4f);
        panel.OnPanelInteracted(0);
        EngineLoop.Run(10f);

        Assert.Equal(1, stopped);
        float angle = pillar.localEulerAngles.y;
        // Snapping the angle to the nearest multiple of 45 must give back the angle itself, so the
        // pillar stops on a 45° step. For example, 89.99 rounds to 90 and passes, while 80 rounds
        // to 90 and fails.
        Assert.Equal(0f, Mathf.DeltaAngle(0f, Mathf.Round(angle / 45f) * 45f - angle), 2);
        // The claw began at (2, 0, 0). Rotating that point by the pillar's final angle about the
        // origin must land on the claw's position within 1 mm, so the two turned together.
        Assert.True(Vector3.Distance(Quaternion.Euler(0f, angle, 0f) * new Vector3(2f, 0f, 0f), claw.position) < 0.001f);
    }

    [Fact]
    public void UboatMazeKeepsOneCorrectCorridorWhenPickedAgain()
    {
        var prefabs = new GameObject("Prefabs");
        // The cable template and its End and Start children, each holding a Mesh, sit under an
        // inactive parent so the template itself stays inactive.
        prefabs.SetActive(false);
        var cable = new GameObject("Cable");
        cable.transform.SetParent(prefabs.transform, false);
        foreach (var part in new[] { "End", "Start" })
        {
            var go = new GameObject(part);
            go.transform.SetParent(cable.transform, false);
            new GameObject("Mesh").transform.SetParent(go.transform, false);
        }
        var room = new GameObject("Room");
        room.SetActive(false);
        var maze = room.AddComponent<UboatMazeRoomController>();
        var corridors = new List<MazeCorridorController>();
        for (int i = 0; i < 2; i++)
        {
            var corridor = new GameObject("Corridor" + i).AddComponent<MazeCorridorController>();
            corridor.relativeTeleport = new GameObject("Teleport" + i).AddComponent<GenericRelativeTeleport>();
            corridor.teleportCorridor = new GameObject("TeleportCorridor" + i);
            corridors.Add(corridor);
        }
        var correct = new GameObject("Correct").transform;
        var incorrect = new GameObject("Incorrect").transform;
        Set(maze, "corridors", corridors);
        Set(maze, "correctTransform", correct);
        Set(maze, "incorrectTransform", incorrect);
        Set(maze, "forceCorrect", true);
        Set(maze, "normalCablePrefab", cable);
        Set(maze, "stigmataLineStart", new GameObject("LineStart"));
        Set(maze, "stigmataLineToggleable", new GameObject("LineToggleable"));
        Set(maze, "stigmataLineOverideTransforms", new Transform[0]);
        room.SetActive(true);
        EngineLoop.Step();

        // With forceCorrect on, the corridor at forceCorrectIndex becomes the correct one.
        // Changing the index to 1 after the first pick and calling SetCorrect again checks that
        // the new pick replaces the old one, leaving corridor 0 teleporting to incorrect.
        Set(maze, "forceCorrectIndex", 1);
        maze.SetCorrect();
        Assert.Same(incorrect, corridors[0].relativeTeleport.RelativeTeleportTransform);
        Assert.Same(correct, corridors[1].relativeTeleport.RelativeTeleportTransform);
        corridors[0].EnableTeleport();
        // Enabling the teleport on the wrong corridor must turn off the copy of
        // stigmataLineToggleable created inside the room.
        Assert.False(room.transform.Find("LineToggleable(Clone)").gameObject.activeSelf);
    }
}
