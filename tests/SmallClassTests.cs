/*
 * Covers four small scene scripts: a fog action tweening a post-process fog override, a projector
 * slide holder, a conveyor that follows a Bezier spline and bends the player's gravity, and the
 * re-entry rule of the conveyor's trigger. Each test wires private fields by name, steps the
 * engine clock and checks values at fixed points along each timeline.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class SmallClassTests : GameTest
{
    [Fact]
    public void FogActionMovesTheFogDistanceAndColourToTheTargetOverTime()
    {
        var profile = ScriptableObject.CreateInstance<VolumeProfile>();
        // Fog starts at a distance of 10. The action moves it to 50 over 2 s, so at 1 s it should
        // be near the midpoint, 30, within plus or minus 5.
        var fog = profile.Add<CustomPPFog>();
        fog.FogDistance.value = 10f;
        var go = new GameObject("Fog");
        go.SetActive(false);
        var controller = go.AddComponent<FogController>();
        // The controller is built inactive so that it has its profile when it enables.
        controller.profile = profile;
        go.SetActive(true);
        var action = new GameObject("FogAction").AddComponent<UpdateFogAction>();
        Set(action, "fogController", controller);
        Set(action, "distance", 50f);
        Set(action, "falloff", 2f);
        Set(action, "time", 2f);
        action.set_new_fog_color = true;
        action.newFogColor = new ColorParameter(Color.red);

        action.UpdateFogValues();
        EngineLoop.Run(1f);
        Assert.InRange(fog.FogDistance.value, 25f, 35f);
        // After 2.1 s the tween has finished: distance exactly 50, falloff 2 and colour pure red,
        // read to four decimals.
        EngineLoop.Run(1.1f);
        Assert.Equal(50f, fog.FogDistance.value);
        Assert.Equal(2f, fog.FogFalloff.value);
        Assert.Equal(1f, fog.fogColor.value.r, 4);
        Assert.Equal(0f, fog.fogColor.value.g, 4);
        Assert.Equal(0f, fog.fogColor.value.b, 4);
    }

    [Fact]
    public void SlideHolderInsertsTheNextSlideUntilAllAreIn()
    {
        var go = new GameObject("Projector");
        go.SetActive(false);
        var projector = go.AddComponent<ProjectorController>();
        var holder = new GameObject("SlideHolder").AddComponent<SlideHolderInteractable>();
        Set(holder, "projectorController", projector);
        var slides = new List<Slide>();
        for (int i = 0; i < 2; i++)
        {
            var plane = new GameObject("Slide" + i);
            plane.SetActive(false);
            slides.Add(new Slide { slideObject = plane, indexOrder = i });
        }
        Set(projector, "slides", slides);
        Set(projector, "slideHolderInteractable", holder);
        Set(projector, "buttons", new List<RoundButtonInteractable>());
        go.SetActive(true);
        EngineLoop.Step();

        // The first use shows slide 0. The second makes slide 1 able to activate while the holder
        // stays usable. The third, with no slides left, locks the holder.
        holder.Interact();
        Assert.True(slides[0].slideObject.activeSelf);
        holder.Interact();
        Assert.True(slides[1].canActivate);
        Assert.True(holder.CanInteract);
        holder.Interact();
        Assert.False(holder.CanInteract);
    }

    [Fact]
    public void ConveyorPullsThePlayerAlongTheBezierWithGravityAgainstItsNormal()
    {
        FirstScene.Build();
        EngineLoop.Step();
        var spline = new GameObject("Belt").AddComponent<BezierSpline>();
        // The four control points lie evenly on the z axis from 0 to 6. A player at z 3 is
        // halfway, so the closest t is 0.5.
        spline.points = new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, 4f), new Vector3(0f, 0f, 6f) };
        var conveyor = new GameObject("Conveyor").AddComponent<ConveyorControllerOnBezier>();
        conveyor.spline = spline;
        FirstScene.Player.transform.position = new Vector3(0f, 0f, 3f);

        conveyor.EnterTrigger();
        Assert.Equal(0.5f, spline.FindClosestT(FirstScene.Player.transform.position), 3);
        // While on the belt the player's gravity is 30 units straight down, to within 0.001.
        Assert.True(Vector3.Distance(new Vector3(0f, -30f, 0f), PlayerController.Instance.Gravity) < 1e-3f);

        // Re-entering just after leaving cancels the reset the exit queued.
        conveyor.ExitTrigger();
        // Leaving queues a gravity reset. Coming back within 0.1 s must cancel it, so gravity is
        // unchanged half a second later.
        EngineLoop.Run(0.1f);
        conveyor.EnterTrigger();
        EngineLoop.Run(0.5f);
        Assert.True(Vector3.Distance(new Vector3(0f, -30f, 0f), PlayerController.Instance.Gravity) < 1e-3f);
    }
}
