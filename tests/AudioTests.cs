/*
 * Exercises the game's audio components by building the objects each test needs, stepping the
 * engine loop with EngineLoop.Run or Step, and checking AudioSources, FMOD flags or counted
 * events. Private fields are set through GameTest's Set on objects that are still inactive, so the
 * game code first runs with the values a loaded scene would give it. A sound handed to
 * SoundManager is looked for as an AudioSource under the manager, so counting those sources is how
 * a test tells whether a sound started or ended. Clips are silent and built in memory, and a
 * clip's length decides when a one-shot may end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class AudioTests : GameTest
{
    /// <summary>
    /// Mono clip at 44100 samples per second with seconds × 44100 samples, truncated, so
    /// Clip("creak", 0.5f) holds 22050 samples and lasts 0.5 s.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Every sound the manager plays is expected as an AudioSource on it or a child, so these
    /// arrays are the tests' view of what is playing.
    /// </summary>
    static AudioSource[] Sources(SoundManager manager) => manager.GetComponentsInChildren<AudioSource>();

    // An object built inactive, its fields set as the scene holds them, then switched on.
    static T Place<T>(Vector3 position, params (string field, object value)[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.position = position;
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Set(component, field, value);
        // Activation is what runs Awake and OnEnable on an object added while inactive, so those
        // callbacks already see every field set above.
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void SoundLoopPlaysWhileEnabledAndATriggeredOneShotEndsWithItsClip()
    {
        // Each test adds its own SoundManager on a "Managers" object before placing anything that
        // plays through it.
        var manager = new GameObject("Managers").AddComponent<SoundManager>();
        var loop = Place<GenericSoundLoop>(new Vector3(3f, 0f, 4f), ("LoopingSoundEffect", Clip("hum", 1f)));
        // Two seconds is longer than the 1 s clip, so a source still playing afterwards shows that
        // it loops rather than ending.
        EngineLoop.Run(2f);
        var source = Sources(manager).Single();
        Assert.True(source.isPlaying && source.loop);
        // The looping source is expected at the emitter's position (3, 0, 4), not at the
        // manager's.
        Assert.Equal(new Vector3(3f, 0f, 4f), source.transform.position);

        // Disabling the loop's object must remove its source within one step.
        loop.gameObject.SetActive(false);
        EngineLoop.Step();
        Assert.Empty(Sources(manager));

        var trigger = Place<GenericSoundTrigger>(new Vector3(1f, 2f, 0f), ("SoundEffect", Clip("creak", 0.5f)));
        var player = new GameObject("Player", typeof(BoxCollider)) { tag = "Player" };
        // The trigger is sent OnTriggerEnter by message with a Player-tagged collider instead of a
        // collider being moved into it.
        trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        var oneShot = Sources(manager).Single();
        Assert.True(oneShot.isPlaying && !oneShot.loop);
        Assert.Equal(new Vector3(1f, 2f, 0f), oneShot.transform.position);
        // 500 is the rolloff range the one-shot is expected to get.
        Assert.Equal(500f, oneShot.maxDistance);
        // 0.6 s is the 0.5 s clip plus a margin of frames, by which time the finished one-shot
        // must be gone.
        EngineLoop.Run(0.6f);
        Assert.Empty(Sources(manager));
    }

    [Fact]
    public void RemovingSomethingThatIsNotALoopLeavesItAlone()
    {
        var manager = new GameObject("Managers").AddComponent<SoundManager>();
        var other = new GameObject("Prop");
        // A plain object, a null and a clip never played: none of these calls may throw or destroy
        // what it was given.
        manager.RemoveLoopingSound(other);
        manager.RemoveLoopingSound((GameObject)null);
        manager.RemoveLoopingSound(Clip("never", 1f));
        EngineLoop.Step();
        // Unity's overloaded != treats a destroyed object as null, so this checks that the prop
        // survived.
        Assert.True(other != null);
    }

    [Fact]
    public void AudioTriggerPlaysOnceOrRepeatAmountTimes()
    {
        var manager = new GameObject("Managers").AddComponent<SoundManager>();
        var player = new GameObject("Player", typeof(BoxCollider)) { tag = "Player" };
        // The 10 s clip outlasts the 3 s run, so exactly one source afterwards means the trigger
        // played once and nothing had been cleaned up yet.
        var once = Place<GenereicAudioTrigger>(Vector3.zero, ("audioClip", Clip("once", 10f)));
        once.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        EngineLoop.Run(3f);
        Assert.Single(Sources(manager));

        // With a 1 s cooldown and repeatAmount 3, three plays fit into 3 s, and all three 10 s
        // clips are still playing when counted.
        var repeated = Place<GenereicAudioTrigger>(Vector3.zero, ("audioClip", Clip("again", 10f)),
            ("repeatXAmountOfTimes", true), ("repeatAmount", 3), ("repeatCooldown", 1f));
        repeated.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        EngineLoop.Run(3f);
        // Counted by clip name because the "once" source from the first trigger is still alive.
        Assert.Equal(3, Sources(manager).Count(s => s.clip.name == "again"));
    }

    /// <summary>
    /// Creates an instance of one of FootstepsScript's private nested types by reflection; GetField
    /// finds public instance fields only, so a name that is misspelt or not public makes it return
    /// null and SetValue throw.
    /// </summary>
    static object Entry(string type, params (string field, object value)[] fields)
    {
        var t = typeof(FootstepsScript).GetNestedType(type, BindingFlags.NonPublic);
        object entry = Activator.CreateInstance(t);
        foreach (var (field, value) in fields) t.GetField(field).SetValue(entry, value);
        return entry;
    }

    static Array Entries(string type, params object[] items)
    {
        // A typed array of the nested type, so its element type matches the serialized array field
        // it is assigned to, which an object[] would not.
        var array = Array.CreateInstance(typeof(FootstepsScript).GetNestedType(type, BindingFlags.NonPublic), items.Length);
        for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
        return array;
    }

    static object Move(string moveType, float interval)
    {
        // The move type's name is parsed into the private MoveType enum, so each string must match
        // a member exactly; volumeFactor 1 leaves the floor's factor as the only scaling.
        var kind = Enum.Parse(typeof(FootstepsScript).GetNestedType("MoveType", BindingFlags.NonPublic), moveType);
        return Entry("MoveParams", ("moveType", kind), ("interval", interval), ("volumeFactor", 1f));
    }

    [Fact]
    public void WalkingOnAFloorPlaysItsFootstepEachStride()
    {
        FirstScene.Build();
        var wood = new Material(Shader.Find("Standard"));
        // The floor gets the wood material as its sharedMaterial, which is what the floor entry
        // below lists.
        GameObject.Find("Floor").AddComponent<MeshRenderer>().sharedMaterial = wood;
        var controller = FirstScene.Player.GetComponent<PlayerController>();
        // The rig's FMOD footsteps read the floor's renderer.material, which (as in Unity) swaps in an instance.
        FirstScene.Player.GetComponent<FootStepsController>().enabled = false;
        var steps = FirstScene.Player.AddComponent<FootstepsScript>();
        var stepClip = Clip("wood step", 1f);
        Set(steps, "player", controller);
        Set(steps, "masterVolume", 1f);
        Set(steps, "floorParamsArray", Entries("FloorParams", Entry("FloorParams",
            ("materials", new[] { wood }), ("textures", new Texture[0]), ("sounds", new[] { stepClip }), ("volumeFactor", 0.5f))));
        // One entry per move type; Walk's 0.5 s interval is the stride spacing checked below.
        Set(steps, "moveTypeParamsArray", Entries("MoveParams", Move("Still", 0f), Move("Crouch", 0.8f), Move("Walk", 0.5f), Move("Run", 0.3f)));
        var times = new List<float>();
        steps.OnPlaySound = new UnityEvent();
        steps.OnPlaySound.AddListener(() => times.Add(Time.time));

        // Half a second standing still must not play a step.
        EngineLoop.Run(0.5f);
        Assert.Empty(times);

        InputManager.Instance.Input.Player.Move.SetValue(new Vector2(0f, 1f));
        // About 2 s of forward input at 0.5 s strides gives the four steps expected.
        EngineLoop.Run(2f);
        Assert.Equal(4, times.Count);
        // Each step waits its 0.5 s interval, give or take the frames the timer needs.
        for (int i = 1; i < times.Count; i++) Assert.InRange(times[i] - times[i - 1], 0.5f, 0.55f);
        Assert.NotEmpty(Sources(SoundManager.Instance));
        // The expected volume 0.5 matches the floor's factor 0.5 × masterVolume 1 × Walk's factor
        // 1.
        Assert.All(Sources(SoundManager.Instance), step => Assert.True(step.clip == stepClip && Mathf.Approximately(step.volume, 0.5f)));
    }

    [Fact]
    public void SoundEmitterStartsPausesResumesAndStops()
    {
        FirstScene.Build();
        // A looping emitter with a 2 s clip, left alone for a second before PlaySound is called.
        var emitter = Place<SoundEmitter>(Vector3.zero, ("emitterType", SoundEmitter.EmitterType.Looping), ("audioClip", Clip("drone", 2f)));
        EngineLoop.Run(1f);
        emitter.PlaySound();
        EngineLoop.Step();
        // The emitter is expected to put its AudioSource on its own object once it plays.
        var source = emitter.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);

        emitter.PauseSound();
        EngineLoop.Run(1f);
        Assert.False(source.isPlaying);
        // Pausing must keep the same AudioSource rather than replacing it, which is what lets
        // UnPauseSound resume it.
        Assert.Same(source, emitter.GetComponent<AudioSource>());

        emitter.UnPauseSound();
        EngineLoop.Step();
        Assert.True(source.isPlaying);

        emitter.StopSound();
        EngineLoop.Step();
        // After StopSound and one step, the emitter's object is expected to carry no AudioSource
        // at all.
        Assert.Null(emitter.GetComponent<AudioSource>());
    }

    [Fact]
    public void CulledEmitterEnabledBeforeTheCameraStillPlaysOnceTheCameraExists()
    {
        var go = new GameObject("Machine", typeof(FMODUnity.StudioEventEmitter));
        // The culling component is enabled while no camera tagged MainCamera exists yet.
        var culling = go.AddComponent<FMODEmitterCulling>();
        EngineLoop.Run(0.5f);

        // The camera appears only after half a second, 5 m away; the emitter must still start once
        // it exists instead of staying culled.
        var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, 5f);
        EngineLoop.Run(1f);
        Assert.True(culling.isPlaying);

        // Even with maxInstances set to 0 on the first emitter's settings, the second emitter, 8 m
        // from the origin, is expected to play.
        culling.settings.maxInstances = 0;
        var second = new GameObject("Pump", typeof(FMODUnity.StudioEventEmitter)).AddComponent<FMODEmitterCulling>();
        second.transform.position = new Vector3(0f, 0f, 8f);
        EngineLoop.Run(1f);
        Assert.True(second.isPlaying);
    }

    [Fact]
    public void BankPreloaderLoadsTheGenericBankAndEachScenesBank()
    {
        // Adding the preloader must load SFX_Generic at once, without a step, and leave the quarry
        // bank unloaded.
        new GameObject("Banks").AddComponent<FMOD_BANK_PRELOADER>();
        Assert.True(FMODUnity.RuntimeManager.HasBankLoaded("SFX_Generic"));
        Assert.False(FMODUnity.RuntimeManager.HasBankLoaded("SFX_Quarry"));

        // Loading Quarry_Gameplay additively must load SFX_Quarry within one step.
        SceneManager.LoadScene("Quarry_Gameplay", LoadSceneMode.Additive);
        EngineLoop.Step();
        Assert.True(FMODUnity.RuntimeManager.HasBankLoaded("SFX_Quarry"));
    }

    [Fact]
    public void HeartbeatPlaysWhileStaringAtTheHeartAndStopsWhenThePlayerMoves()
    {
        FirstScene.Build();
        EngineLoop.Step();
        var target = new GameObject("Heart").transform;
        // The heart sits 10 m ahead of the camera along the player's forward, so the player looks
        // straight at it.
        target.position = Camera.main.transform.position + FirstScene.Player.transform.forward * 10f;
        var beat = new GameObject("Heartbeat").AddComponent<AudioSource>();
        var heart = new GameObject("HeartFov");
        // Both components are configured while the object is inactive and come alive together on
        // activation.
        heart.SetActive(false);
        Set(heart.AddComponent<VignetteEffect>(), "targetObject", target);
        Set(heart.GetComponent<VignetteEffect>(), "vignetteObj", new GameObject("Vignette"));
        var fov = heart.AddComponent<HeartFov>();
        Set(fov, "targetObject", target);
        Set(fov, "heartbeatSource", beat);
        Set(fov, "heartbeatClip", Clip("beat", 1f));
        heart.SetActive(true);
        // The area flag and the camera's AFK state are both set here; the last phase shows that
        // clearing them stops the beat.
        HeartMezmerrizingForce.EnteredArea = true;
        Camera.main.GetComponent<MainCameraMover>().isAFK = true;
        try
        {
            EngineLoop.Run(0.5f);
            Assert.True(beat.isPlaying);
            // Move input must stop the beat within 0.5 s, and releasing it must bring the beat
            // back.
            InputManager.Instance.Input.Player.Move.SetValue(new Vector2(0f, 1f));
            EngineLoop.Run(0.5f);
            Assert.False(beat.isPlaying);

            InputManager.Instance.Input.Player.Move.SetValue(Vector2.zero);
            EngineLoop.Run(0.5f);
            Assert.True(beat.isPlaying);
            HeartMezmerrizingForce.EnteredArea = false;
            Camera.main.GetComponent<MainCameraMover>().isAFK = false;
            EngineLoop.Run(0.5f);
            Assert.False(beat.isPlaying);
        }
        finally { HeartMezmerrizingForce.EnteredArea = false; }
    }

    [Fact]
    public void AmbiancePlayerMovesByZoneInTheProjectorScene()
    {
        // ProjectorMain is loaded first, and ProjectorMain_Cellar is the only zone configured.
        SceneManager.LoadScene("ProjectorMain");
        EngineLoop.Step();
        new GameObject("Managers").AddComponent<SoundManager>();
        var ambiance = new GameObject("Ambiance").AddComponent<AmbianceController>();
        var cellar = new AmbianceSettings { zone = AmbianceZone.ProjectorMain_Cellar, ambianceSound = new[] { new AmbianceSound { clip = Clip("drip", 5f), settings = new SoundSettings(0.8f) } } };
        // The cellar settings go into the controller's private list after it exists, one step
        // before the zone is used.
        Get<List<AmbianceSettings>>(ambiance, "ambianceSettings").Add(cellar);
        EngineLoop.Step();
        ambiance.MoveAmbiancePlayer(AmbianceZone.ProjectorMain_Cellar, new Vector3(5f, 1f, 2f));
        // Moving the zone's player is expected to move an object named "Cellar Ambiance player" to
        // the given point.
        Assert.Equal(new Vector3(5f, 1f, 2f), GameObject.Find("Cellar Ambiance player").transform.position);

        ambiance.StartAmbiance(AmbianceZone.ProjectorMain_Cellar);
        // A 2 s fade is overtaken after 0.5 s by a 0.5 s fade with the other flag; 2.5 s later the
        // volume must be the settings' 0.8.
        ambiance.FadeAmbiance(AmbianceZone.ProjectorMain_Cellar, 2f, false);
        EngineLoop.Run(0.5f);
        ambiance.FadeAmbiance(AmbianceZone.ProjectorMain_Cellar, 0.5f, true);
        EngineLoop.Run(2.5f);
        Assert.Equal(0.8f, cellar.ambianceSound[0].source.volume);
    }
}
