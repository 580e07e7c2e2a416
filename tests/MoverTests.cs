/*
 * Play-mode tests for things that move the player or objects: seats, spline followers, boat and
 * elevator sequences, platforms, minecarts and rail hooks. Most tests build their target on an
 * inactive GameObject and wire private fields. They then activate it so Unity's Awake and OnEnable
 * see the wiring, run the engine for set times and check positions, speeds and event counts. Line
 * supplies the shared straight 50 m spline used by several tests.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;
using Xunit;

public class MoverTests : GameTest
{
    // A straight 50 m spline along +x.
    static SplineContainer Line(GameObject go)
    {
        var container = go.AddComponent<SplineContainer>();
        container.Spline = new Spline(new[] { new BezierKnot(new float3(0f, 0f, 0f)), new BezierKnot(new float3(50f, 0f, 0f)) });
        return container;
    }

    [Fact]
    public void RotatableObjectSeatRegistersThePlayerUntilExit()
    {
        FirstScene.Build();
        var seat = new GameObject("Seat").AddComponent<UboatSeat>();
        var head = new GameObject("Head").AddComponent<RotatableObject>();
        Set(head, "rotateObj", head.gameObject);
        Set(head, "seat", seat);
        int started = 0, ended = 0;
        // The events are created here so the listeners below have an object to attach to.
        Set(head, "OnStartInteract", new UnityEvent());
        Set(head, "OnEndInteract", new UnityEvent());
        Get<UnityEvent>(head, "OnStartInteract").AddListener(() => started++);
        Get<UnityEvent>(head, "OnEndInteract").AddListener(() => ended++);
        EngineLoop.Step();

        // Entering registers the seat on PlayerData straight away, and after 1 s of running the
        // player may exit.
        head.StartInteract();
        Assert.True(PlayerData.isInSeat);
        Assert.Same(seat, PlayerData.CurrentSeat);
        EngineLoop.Run(1f);
        Assert.True(head.canExit);

        head.StopInteractAction();
        Assert.False(PlayerData.isInSeat);
        EngineLoop.Run(0.1f);

        // A second entry starts with canExit false again, and the counts show two starts but only
        // one end.
        head.StartInteract();
        Assert.False(head.canExit);
        Assert.Equal(2, started);
        Assert.Equal(1, ended);

        // The object is disabled while the player is seated, and interaction must be handed back
        // to the player.
        head.gameObject.SetActive(false);
        EngineLoop.Step();
        Assert.True(PlayerData.instace.canInteract);
    }

    [Fact]
    public void SplineMoverCarriesItsObjectAndPausesAndResumes()
    {
        var go = new GameObject("Conveyor");
        go.SetActive(false);
        var mover = go.AddComponent<SplineMover>();
        Set(mover, "splineContainer", Line(go));
        Set(mover, "movementCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        Set(mover, "accelerationTime", 2f);
        go.SetActive(true);
        var hook = new GameObject("Hook", typeof(BoxCollider)).AddComponent<RailsHookController>();
        // At x = 15 on the 50 m line, the hook starts 15 / 50 = 0.3 of the way along.
        hook.transform.position = new Vector3(15f, -0.5f, 0f);
        EngineLoop.Step();

        mover.AddObject(hook.gameObject);
        Assert.Equal(0.3f, hook.GetNormalizedProgress(), 2);
        EngineLoop.Run(1f);
        // After one second the hook is at about x = 30, compared to the whole metre.
        Assert.Equal(30f, hook.transform.position.x, 0);

        mover.PauseMovement();
        EngineLoop.Run(0.5f);
        // This is the position after half a second of pause, and resuming must carry the hook
        // beyond it.
        float stoppedAt = hook.transform.position.x;
        mover.ResumeMovement();
        EngineLoop.Run(0.5f);
        Assert.True(hook.transform.position.x > stoppedAt);

        // A pause during the resume ramp wins over it.
        mover.PauseMovement();
        EngineLoop.Run(0.5f);
        stoppedAt = hook.transform.position.x;
        EngineLoop.Run(3f);
        Assert.Equal(stoppedAt, hook.transform.position.x);
    }

    [Fact]
    public void ActivatedSplineMoverEasesToAStop()
    {
        var go = new GameObject("Mover");
        go.SetActive(false);
        var mover = go.AddComponent<ActivatedSimpleSplineMover>();
        Set(mover, "splineContainer", Line(go));
        Set(mover, "movingObject", new GameObject("Cart"));
        go.SetActive(true);
        EngineLoop.Step();

        // Two seconds of active motion build up a velocity. One step after Deactivate, the
        // velocity must have dropped below that speed but stay above 0.01, and the cart must still
        // be advancing.
        mover.Activate();
        EngineLoop.Run(2f);
        float speed = mover.currentVelocity, position = mover.currentSplinePosition;
        mover.Deactivate();
        EngineLoop.Step();
        Assert.InRange(mover.currentVelocity, 0.01f, speed - 0.001f);
        Assert.True(mover.currentSplinePosition > position);
    }

    [Fact]
    public void BoatPathFiresStartAndEndOnce()
    {
        var go = new GameObject("BoatPath");
        go.SetActive(false);
        var path = go.AddComponent<BoatPathController>();
        Set(path, "splineContainer", Line(go));
        var boat = new GameObject("Boat");
        Set(path, "boat", boat);
        // The boat has a top speed of 40 and acceleration of 100 on the 50 m line. After six
        // seconds it must be at x = 50, to two decimals, and each event must have fired exactly
        // once.
        Set(path, "ridingSpeed", 40f);
        Set(path, "acceleration", 100f);
        int started = 0, reached = 0;
        Set(path, "OnStarted", new UnityEvent());
        Set(path, "OnReachedEnd", new UnityEvent());
        Get<UnityEvent>(path, "OnStarted").AddListener(() => started++);
        Get<UnityEvent>(path, "OnReachedEnd").AddListener(() => reached++);
        go.SetActive(true);
        EngineLoop.Step();

        path.StartMovingBoat();
        EngineLoop.Run(6f);
        Assert.Equal(50f, boat.transform.position.x, 2);
        Assert.Equal(1, started);
        Assert.Equal(1, reached);
    }

    [Fact]
    public void BoatVoyageBelowSpeedTenLeavesEaseSpeedAsSet()
    {
        FirstScene.Build();
        new GameObject("LoadZones").AddComponent<LoadZoneController>();
        var moverGo = new GameObject("BoatMover");
        moverGo.SetActive(false);
        // BoatMover gets its PhysicsMover wired while inactive, so the mover is in place when the
        // component wakes.
        Set(moverGo.AddComponent<BoatMover>(), "_mover", moverGo.AddComponent<KinematicCharacterController.PhysicsMover>());
        moverGo.SetActive(true);
        var tower = new GameObject("Tower");
        tower.transform.position = new Vector3(0f, 0f, 100f);
        var go = new GameObject("BoatSequence");
        go.SetActive(false);
        var seq = go.AddComponent<BoatSequance>();
        Set(seq, "mover", moverGo.GetComponent<BoatMover>());
        Set(seq, "boat", new GameObject("Boat").transform);
        Set(seq, "towerParent", tower.transform);
        Set(seq, "toggleableWall", new GameObject("Wall"));
        Set(seq, "portal", new GameObject("Portal"));
        Set(seq, "boatPortalHolder", new GameObject("PortalHolder"));
        Set(seq, "engineInteractable", new GameObject("Engine").AddComponent<GenericInteractable>());
        Set(seq, "boatStart", AudioClip.Create("start", 44100, 1, 44100, false));
        // With distanceToMove at 20 the voyage is checked after 15 s: the boat must have moved and
        // easeSpeed must still read 0.5.
        Set(seq, "distanceToMove", 20f);
        go.SetActive(true);
        seq.UpdatePlayerInHut(true);
        EngineLoop.Step();

        seq.StartMoving();
        EngineLoop.Run(15f);
        Assert.True(Get<bool>(seq, "boatHasMoved"));
        Assert.Equal(0.5f, Get<float>(seq, "easeSpeed"), 4);
    }

    [Fact]
    public void ElevatorFallIsCappedAtMaxFallSpeed()
    {
        FirstScene.Build();
        var go = new GameObject("Elevator");
        go.SetActive(false);
        go.AddComponent<KinematicCharacterController.PhysicsMover>();
        go.AddComponent<GenericPhysicsMover>();
        var fall = go.AddComponent<ElevatorFallSequence>();
        Set(fall, "door", new GameObject("Door").transform);
        // After 12 s of falling, the speed must lie in [-20, -19). The lower bound is the cap, and
        // the upper bound shows the fall has nearly reached it.
        Set(fall, "distanceBeforeFall", 1f);
        go.SetActive(true);
        EngineLoop.Step();

        fall.GoDown();
        EngineLoop.Run(12f);
        Assert.True(Get<float>(fall, "fallSpeed") >= -20f);
        Assert.True(Get<float>(fall, "fallSpeed") < -19f);
    }

    [Fact]
    public void PlatformStepsByItsHeightChange()
    {
        FirstScene.Build();
        var platform = new GameObject("Platform").AddComponent<Platform>();
        var lowered = new GameObject("Lowered");
        Set(platform, "objectLowered", lowered);
        // IncreaseHeight with a change of 2 must bring objectLowered to y = 2 within a second.
        Set(platform, "heightDistanceChange", 2f);

        platform.IncreaseHeight();
        EngineLoop.Run(1f);
        Assert.Equal(2f, lowered.transform.position.y, 1);
    }
    [Fact]
    public void MinecartRollsAlongJoinedRailsAndTheSwitchPicksTheBranch()
    {
        FirstScene.Build();
        PlayerData.instace.playerTransform = new GameObject("Pusher").transform;
        // The player is placed 5 m behind the start rail, on the negative x side.
        PlayerData.instace.playerTransform.position = new Vector3(-5f, 0f, 0f);
        Rail Place(float x, float z) { var r = new GameObject("Rail").AddComponent<Rail>(); r.transform.position = new Vector3(x, 0f, z); return r; }
        Rail start = Place(0f, 0f), mid = Place(10f, 0f), a = Place(20f, 0f);
        // b is a copy of a set 10 m to the side, so mid has two onward rails for the switch to
        // choose between.
        var b = Object.Instantiate(a, new Vector3(20f, 0f, 10f), Quaternion.identity);
        start.afterRails = new[] { mid };
        mid.afterRails = new[] { a, b };
        var cart = new GameObject("Cart").AddComponent<Minecart>();
        cart.currentRail = start;
        cart.travelSpeed = 0.5f;
        Set(cart, "audioSource", new GameObject("Sound").AddComponent<AudioSource>());
        var lever = new GameObject("Switch").AddComponent<RailSwitch>();
        lever.railToSwitch = mid;
        Set(lever, "leverObject", new GameObject("Lever"));
        EngineLoop.Step();

        // The lever is thrown before the cart starts, so the cart must end on b rather than a.
        lever.Interact();
        cart.Interact();
        // With rails 10 m apart and travelSpeed 0.5, the cart is on mid after 2.5 s. Three seconds
        // later it is on b, stopped exactly at b's position.
        EngineLoop.Run(2.5f);
        Assert.Same(mid, cart.currentRail);
        EngineLoop.Run(3f);
        Assert.Same(b, cart.currentRail);
        Assert.Equal(b.transform.position, cart.transform.position);
        Assert.False(cart.moving);
    }

    [Fact]
    public void RailsHookAttachesTheCameraToAMovingHook()
    {
        FirstScene.Build();
        var camera = MainCameraMover.instance;
        camera.gameObject.AddComponent<BoxCollider>();
        var hook = new GameObject("Hook", typeof(BoxCollider)).AddComponent<RailsHookController>();
        var point = new GameObject("HookPoint").transform;
        point.SetParent(hook.transform, false);
        Set(hook, "hookPoint", point);
        Set(hook, "hookShakeParams", new PerlinShake.Params());
        Set(hook, "dropShakeParams", new PerlinShake.Params());
        // The hook starts 3 m in front of the camera.
        hook.transform.position = camera.transform.position + Vector3.forward * 3f;
        EngineLoop.Step();

        // SendMessage calls the hook's OnTriggerEnter handler with the camera's collider, without
        // waiting for a physics contact.
        hook.SendMessage("OnTriggerEnter", camera.GetComponent<Collider>());
        // The hook rides a rail at 6 m/s.
        for (int i = 0; i < 120; i++)
        {
            // 120 steps of 0.1 m move the hook 12 m, and the camera must end parented to hookPoint
            // so it rides along.
            hook.transform.position += Vector3.right * 0.1f;
            EngineLoop.Step();
        }
        Assert.Same(point, camera.transform.parent);
    }
}
