/*
 * Exercises fades, cutscenes, credits and transitions by placing components with private fields
 * set before activation, calling their public methods and stepping the engine loop. Results are
 * read from animator parameters, the number of times a UnityEvent fired, PlayerData's canMove and
 * the pause state of the FMOD gameplay bus. Cutscenes are built in code, either as video cutscenes
 * with one after-action or as frame cutscenes from a CutsceneData of blank textures.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class CutsceneTests : GameTest
{
    // An object built inactive, its fields set as the scene holds them, then switched on.
    static T Place<T>(params (string field, object value)[] fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Inactive so Awake and OnEnable wait until the fields below are set.
        go.SetActive(false);
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Set(component, field, value);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// A full press and release over two steps; calling Press twice gives two separate presses.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.PressKey(key);
        EngineLoop.Step();
        Input.ReleaseKey(key);
        EngineLoop.Step();
    }

    static bool GameplayAudioPaused()
    {
        // Reads the paused flag of the bus named by AudioManager.GAMEPLAY_SFX_BUS through the out
        // parameter; the call's result code is not checked.
        FMODUnity.RuntimeManager.GetBus(AudioManager.GAMEPLAY_SFX_BUS).getPaused(out bool paused);
        return paused;
    }

    [Fact]
    public void FaderFadesOutAndInAndResetRestoresItsStartingColour()
    {
        var fader = new GameObject("Fader", typeof(Image), typeof(Animator));
        var image = fader.GetComponent<Image>();
        var animator = fader.GetComponent<Animator>();
        image.color = new Color(0.2f, 0.1f, 0.3f, 1f);
        var fade = Place<FadeController>(("fadeAnim", animator));

        bool faded = false;
        fade.Fadeout(0.5f, () => faded = true);
        Assert.True(animator.GetBool("FadeOut"));
        // Speed is 1 / duration: 0.5 s gives 2 here, and the 0.25 s fade-in below gives 4.
        Assert.Equal(2f, animator.GetFloat("Speed"));
        // The callback must not have fired at 0.4 s but must have by 0.6 s, bracketing the 0.5 s
        // fade.
        EngineLoop.Run(0.4f);
        Assert.False(faded);
        EngineLoop.Run(0.2f);
        Assert.True(faded);

        fade.FadeIn(0.25f);
        Assert.True(animator.GetBool("FadeIn"));
        Assert.Equal(4f, animator.GetFloat("Speed"));

        fade.ChangeFadeImageColor(Color.red);
        fade.ResetFadeImageColor();
        // Reset must bring back the colour the image had when the fader was placed, not the red
        // set just before.
        Assert.Equal(new Color(0.2f, 0.1f, 0.3f, 1f), image.color);
    }

    /// <summary>
    /// A video cutscene of the given type with a 3 s clip, no before-actions and one after-action
    /// that invokes the given event.
    /// </summary>
    static Cutscene VideoCutscene(CutsceneType type, UnityEvent after) => new Cutscene
    {
        cutsceneType = type,
        video = new VideoClip { length = 3 },
        actionsBefore = new CutsceneAction[0],
        actionsAfter = new[] { new CutsceneAction { action = after } },
    };

    [Fact]
    public void SkippedCutsceneRunsItsAfterActionsOnce()
    {
        FirstScene.Build();
        PlayerPrefs.SetInt(CutsceneManager.LAST_CUTSCENE_KEY, 2);
        var video = new GameObject("Video", typeof(AudioSource)) { tag = "CutscenePlayer" }.AddComponent<VideoPlayer>();
        video.targetTexture = new RenderTexture(16, 16, 0);
        int graveAfter = 0, wellAfter = 0;
        var grave = new UnityEvent();
        grave.AddListener(() => graveAfter++);
        var well = new UnityEvent();
        well.AddListener(() => wellAfter++);
        var manager = Place<CutsceneManager>(("videoPlayer", video), ("skipUI", new GameObject("Skip")),
            ("cutscenes", new[] { VideoCutscene(CutsceneType.grave, grave), VideoCutscene(CutsceneType.wellroom, well) }));

        manager.StartCutscene(CutsceneType.grave);
        EngineLoop.Run(1f);
        Assert.True(video.isPlaying);
        // Two Space presses must still run the grave after-actions only once, and the video object
        // ends inactive.
        Press(KeyCode.Space);
        Press(KeyCode.Space);
        Assert.Equal(1, graveAfter);
        Assert.False(video.gameObject.activeSelf);

        // The next cutscene plays to its end: its after-actions run once, and the skipped one's not again.
        manager.StartCutscene(CutsceneType.wellroom);
        // Five seconds covers the 3 s clip.
        EngineLoop.Run(5f);
        Assert.Equal(1, wellAfter);
        Assert.Equal(1, graveAfter);
    }

    /// <summary>
    /// A frame cutscene of blank 4×4 textures and no audio events, shown on a manually assigned
    /// RawImage; done is the completion event.
    /// </summary>
    static CutsceneController FrameCutscene(int frames, float delay, UnityEvent done)
    {
        var data = ScriptableObject.CreateInstance<CutsceneData>();
        data.animationFrames = new Texture2D[frames];
        for (int i = 0; i < frames; i++) data.animationFrames[i] = new Texture2D(4, 4);
        data.audioClips = new FMODUnity.EventReference[0];
        data.delayCutscene = delay;
        var display = new GameObject("Display", typeof(RawImage)).GetComponent<RawImage>();
        var controller = Place<CutsceneController>(("cutsceneData", data), ("assignCutSceneDisplayManually", true), ("cutsceneDisplay", display));
        controller.onCutsceneComplete = done;
        return controller;
    }

    [Fact]
    public void FrameCutsceneWaitsItsDelayAndHomeSkipsItBackToGameplay()
    {
        FirstScene.Build();
        int completed = 0;
        var done = new UnityEvent();
        done.AddListener(() => completed++);
        var cutscene = FrameCutscene(300, 1f, done);

        cutscene.PlayCutscene();
        // At 0.8 s, inside the 1 s delay, the player can still move; by 1.8 s the cutscene holds
        // the player and has paused the gameplay bus.
        EngineLoop.Run(0.8f);
        Assert.True(PlayerData.instace.canMove);
        EngineLoop.Run(1f);
        Assert.False(PlayerData.instace.canMove);
        Assert.True(GameplayAudioPaused());

        // Home skips: completion fires once, and movement and gameplay audio come back.
        Press(KeyCode.Home);
        Assert.Equal(1, completed);
        Assert.True(PlayerData.instace.canMove);
        Assert.False(GameplayAudioPaused());
    }

    [Fact]
    public void ShortFrameCutsceneLeavesGameplayAudioRunning()
    {
        FirstScene.Build();
        // Ten frames and no delay: after 2 s the player must be free and the bus unpaused.
        var cutscene = FrameCutscene(10, 0f, new UnityEvent());
        cutscene.PlayCutscene();
        EngineLoop.Run(2f);
        Assert.True(PlayerData.instace.canMove);
        Assert.False(GameplayAudioPaused());
    }

    [Fact]
    public void SecondPlayDuringTheDelayIsIgnored()
    {
        FirstScene.Build();
        int completed = 0;
        var done = new UnityEvent();
        done.AddListener(() => completed++);
        var cutscene = FrameCutscene(10, 1f, done);
        var data = Get<CutsceneData>(cutscene, "cutsceneData");
        // A snapshot and one audio event make each start of the cutscene leave an instance in
        // audioInstances, so one instance and one completion show that the second call, 0.5 s into
        // the 1 s delay, started nothing.
        data.CutsceneSnapshot = FMODUnity.EventReference.Find("snapshot:/Cutscene");
        data.audioClips = new[] { FMODUnity.EventReference.Find("event:/Cutscene/Test") };

        cutscene.PlayCutscene();
        EngineLoop.Run(0.5f);
        cutscene.PlayCutscene();
        EngineLoop.Run(3f);
        Assert.Single(Get<System.Collections.Generic.List<FMOD.Studio.EventInstance>>(cutscene, "audioInstances"));
        Assert.Equal(1, completed);
    }

    [Fact]
    public void CreditsFadeInFromBlackOverTheRollDelay()
    {
        var canvas = new GameObject("Credits", typeof(Canvas));
        // The canvas stays inactive while the public fields are set.
        canvas.SetActive(false);
        var credits = canvas.AddComponent<CreditsController>();
        credits.fadeIn = new GameObject("Fade", typeof(Image)).GetComponent<Image>();
        credits.creditLayoutRectTransform = new GameObject("Layout", typeof(RectTransform)).GetComponent<RectTransform>();
        credits.profile = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        credits.creditRollTime = 10f;
        credits.rollDelay = 2f;
        canvas.SetActive(true);

        EngineLoop.Step();
        // With a linear profile over rollDelay 2 s, alpha is near 1 after one step, about 0.5
        // after 1 s and 0 after 2.1 s, while red stays 0 for black.
        Assert.Equal(0f, credits.fadeIn.color.r);
        Assert.InRange(credits.fadeIn.color.a, 0.95f, 1f);
        EngineLoop.Run(1f);
        Assert.InRange(credits.fadeIn.color.a, 0.45f, 0.55f);
        EngineLoop.Run(1.1f);
        Assert.Equal(0f, credits.fadeIn.color.a);
    }

    [Fact]
    public void CreditsListEachRoleWithItsNames()
    {
        // Only the text target and the ", " separator are set, so the roles come from the
        // component's defaults: each role becomes a line ending in ':' followed by a line of its
        // names, led by a space and joined by the separator.
        var credits = Place<CreditsSystem>(("creditsText", new GameObject("Text", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>()), ("spacingBetweenNames", ", "));
        EngineLoop.Step();
        Assert.Equal("PLACEHOLDER ROLES:\n Placeholder name 1, Placeholder name 2\nANOTHER PLACEHOLDER ROLE:\n Placeholder name 3\n", Get<TMPro.TextMeshProUGUI>(credits, "creditsText").text);
    }

    [Fact]
    public void TransitionTriggersMovesThePlayerAndFinishes()
    {
        FirstScene.Build();
        // GlobalLogicData supplies a RawImage with a material as transitionTexture before the
        // transition is placed.
        var global = new GameObject("Global").AddComponent<GlobalLogicData>();
        global.transitionTexture = new GameObject("Transition", typeof(RawImage)).GetComponent<RawImage>();
        global.transitionTexture.material = new Material(Shader.Find("Standard"));
        var to = new GameObject("To").transform;
        to.position = new Vector3(10f, 0f, 0f);
        var transition = Place<TransitionEffect>(("ReferencepointFrom", new GameObject("From").transform), ("ReferencepointTo", to),
            ("TransitionCam", new GameObject("Cam").transform), ("TransitionCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)));
        int triggered = 0, finished = 0;
        transition.onTrigger = new UnityEvent();
        transition.onTrigger.AddListener(() => triggered++);
        transition.onFinish = new UnityEvent();
        transition.onFinish.AddListener(() => finished++);
        EngineLoop.Step();
        // The player is moved to (1, 0, 2) and given a step before the transition starts.
        PlayerData.instace.playerController.TeleportToPointInstant(new Vector3(1f, 0f, 2f));
        EngineLoop.Step();

        transition.StartTransition();
        // onTrigger has already fired when StartTransition returns.
        Assert.Equal(1, triggered);
        EngineLoop.Run(1.2f);
        Assert.Equal(1, finished);
        // With both reference points unrotated, the player is expected to move by To − From = (10,
        // 0, 0), from (1, 0, 2) to (11, 0, 2).
        Assert.True(Vector3.Distance(new Vector3(11f, 0f, 2f), FirstScene.Player.transform.position) < 0.05f);

        // Both points are turned by the same 90° about Y; the player is still expected to move by
        // (10, 0, 0), from (11, 0, 2) to (21, 0, 2).
        Get<Transform>(transition, "ReferencepointFrom").rotation = Quaternion.Euler(0f, 90f, 0f);
        to.rotation = Quaternion.Euler(0f, 90f, 0f);
        transition.StartTransition();
        EngineLoop.Run(1.2f);
        Assert.Equal(2, finished);
        Assert.True(Vector3.Distance(new Vector3(21f, 0f, 2f), FirstScene.Player.transform.position) < 0.05f);
    }
}
