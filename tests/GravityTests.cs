/*
 * Checks two gravity mechanics. A planet region bends the player's gravity toward its planet while
 * the player is inside both triggers, and a gravity flipper drops onto a floor. Entries are sent
 * region first and exits planet first. Frames are stepped before PlayerController.Gravity is read.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GravityTests : GameTest
{
    [Fact]
    public void PlanetRegionPullsThePlayerTowardItsPlanetUntilLeft()
    {
        FirstScene.Build();
        var controller = FirstScene.Player.GetComponent<PlayerController>();
        var collider = FirstScene.Player.GetComponent<Collider>();
        var region = new GameObject("Region").AddComponent<PlanetController>();
        region.planets = new List<Planet>();
        var body = new GameObject("Planet", typeof(SphereCollider));
        body.GetComponent<SphereCollider>().radius = 10f;
        body.GetComponent<SphereCollider>().isTrigger = true;
        body.transform.SetParent(region.transform, false);
        // The planet sits 2.875 units along x from the player, inside its 10-unit trigger radius.
        body.transform.position = controller.transform.position + new Vector3(2.875f, 0f, 0f);
        var planet = body.AddComponent<Planet>();
        EngineLoop.Step();

        region.SendMessage("OnTriggerEnter", collider);
        body.SendMessage("OnTriggerEnter", collider);
        EngineLoop.Step();
        EngineLoop.Step();
        // Influence 0.75 gives a pull of 22.5 along +x, which is 0.75 of the magnitude 30 that the
        // default gravity (0, -30, 0) has.
        Assert.Equal(0.75f, planet.influence, 0.01f);
        Assert.Equal(22.5f, controller.Gravity.x, 0.1f);
        Assert.Equal(0f, controller.Gravity.y, 0.1f);

        body.SendMessage("OnTriggerExit", collider);
        region.SendMessage("OnTriggerExit", collider);
        EngineLoop.Step();
        // After leaving both triggers, gravity returns to the default and the region's planet list
        // is empty.
        Assert.Equal(new Vector3(0f, -30f, 0f), controller.Gravity);
        Assert.Empty(region.planets);
    }

    [Fact]
    public void GravityFlipperLandsItsSamplePointOnTheFloorWithAnOffsetBound()
    {
        var floor = new GameObject("Floor", typeof(BoxCollider));
        floor.GetComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
        // A box 1 unit high centred at -0.5 puts the floor's top at y = 0.
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        var go = new GameObject("Flipper", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("IgnoreMainCam") };
        go.transform.position = new Vector3(0f, 5f, 0f);
        go.SetActive(false);
        var flipper = go.AddComponent<GravityFlipper>();
        // goingUp false sends the flipper downward from y = 5.
        Set(flipper, "goingUp", false);
        Set(flipper, "bound", new Bounds(new Vector3(0f, 1f, 0f), Vector3.one));
        go.SetActive(true);

        EngineLoop.Run(2f);
        // The lowest sample point sits 1 - 0.25 above the pivot, so the pivot ends 0.75 below the floor top.
        Assert.Equal(-0.75f, go.transform.position.y, 0.001f);
    }
}
