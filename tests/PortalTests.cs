/*
 * Tests RecursiveSpace, which surrounds a cell with copies of itself and wraps the player across
 * the cell's edges. The first test checks the copies' count, placement and stripped components,
 * and a wrap across +x. The second checks that disabling and re-enabling the space brings its
 * copies back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PortalTests : GameTest
{
    [Fact]
    public void RecursiveSpaceSurroundsItsCellWithStrippedCopiesAndWrapsThePlayer()
    {
        FirstScene.Build();
        var controller = FirstScene.Player.GetComponent<PlayerController>();
        var cell = new GameObject("Cell", typeof(MeshRenderer), typeof(BoxCollider));
        var space = new GameObject("Space").AddComponent<RecursiveSpace>();
        Set(space, "ObjectToCopy", cell);
        Set(space, "onTeleport", new UnityEvent<Vector3>());
        var oldPositions = new System.Collections.Generic.List<Vector3>();
        Get<UnityEvent<Vector3>>(space, "onTeleport").AddListener(oldPositions.Add);
        EngineLoop.Step();
        // Until Activate is called, the cell is kept inactive.
        Assert.False(cell.activeSelf);

        space.Activate();
        EngineLoop.Run(0.1f);
        var copies = space.transform.Cast<Transform>().ToList();
        // 26 copies is the 3 × 3 × 3 block around the cell minus the cell itself. The name ending
        // L1_1_0_-1 pairs with the offset (1, 0, -1), which at 5 m per cell gives (5, 0, -5).
        // Copies keep their MeshRenderer but lose the BoxCollider.
        Assert.Equal(26, copies.Count);
        Assert.True(cell.activeSelf);
        var copy = copies.Single(c => c.name == "Cell(Clone)_Copy_L1_1_0_-1");
        Assert.Equal(new Vector3(5f, 0f, -5f), copy.position);
        Assert.True(copy.gameObject.activeInHierarchy);
        Assert.NotNull(copy.GetComponent<MeshRenderer>());
        Assert.Null(copy.GetComponent<BoxCollider>());

        float y = controller.transform.position.y;
        controller.TeleportToPointInstant(new Vector3(2.6f, y, 1f));
        EngineLoop.Step();
        // Moving to x = 2.6 crosses the +x edge of the 5 m cell, so the player wraps by one cell
        // to 2.6 − 5 = −2.4 with z unchanged. onTeleport reports the old position exactly once.
        Assert.Equal(-2.4f, controller.transform.position.x, 0.05f);
        Assert.Equal(1f, controller.transform.position.z, 0.05f);
        Assert.Equal(2.6f, Assert.Single(oldPositions).x, 0.05f);
    }

    [Fact]
    public void RecursiveSpaceRespawnsItsCopiesWhenReenabled()
    {
        FirstScene.Build();
        var cell = new GameObject("Cell", typeof(MeshRenderer));
        var space = new GameObject("Space").AddComponent<RecursiveSpace>();
        Set(space, "ObjectToCopy", cell);
        Set(space, "onTeleport", new UnityEvent<Vector3>());
        EngineLoop.Step();
        space.Activate();
        EngineLoop.Run(0.1f);

        space.gameObject.SetActive(false);
        EngineLoop.Step();
        space.gameObject.SetActive(true);
        EngineLoop.Run(0.1f);
        Assert.True(space.active);
        // After the off-and-on cycle, active must still be true and all 26 copies must be active
        // again.
        Assert.Equal(26, space.transform.Cast<Transform>().Count(c => c.gameObject.activeSelf));
    }
}
