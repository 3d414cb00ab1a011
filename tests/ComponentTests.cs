/*
 * Each test builds game components by hand, sets their private fields through SceneBuilder's Set
 * (which hands back the same object, so calls chain), advances the host clock with
 * EngineHost.Frame, Run or Deferred, and then checks what the component changed: text, colours,
 * transforms, audio sources, pools or static registries. InspectorButtonTests instead starts the
 * whole scene with a saved preference, scripts clicks, waits and `send <path> <method>` steps
 * through Do, and reads the rendered Screen() text or the scene objects afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;

public class ComponentTests : FreshEngineTest
{
    /// <summary>
    /// A clip with zero samples is enough here: the tests only check which clip a source holds and
    /// whether it is playing.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 0, 1, 44100, false);

    /// <summary>
    /// UI components need a RectTransform, so the object is created with one before the component
    /// is added.
    /// </summary>
    static T Ui<T>(string name) where T : Component => new GameObject(name, typeof(RectTransform)).AddComponent<T>();

    [Fact]
    public void QualityFpsAndTimeScale_ApplyEachFrame()
    {
        var fx = new GameObject("Fx");
        var set = new GameObject("Set");
        var quality = new GameObject("Quality").AddComponent<QualityManager>();
        Set(Set(quality, "_particleToggle", new[] { fx }), "_scene3DToggle", new[] { set });
        var dust = new GameObject("Dust", typeof(ParticleSystem)).AddComponent<ParticleQuality>();
        Text fps = new GameObject("Fps").AddComponent<Text>();
        fps.gameObject.AddComponent<FpsCounter>();
        // Six frames of 0.125 s each add up to 0.75 s. Every frame has the same length, so any
        // finished window gives 1 / 0.125 = 8 frames per second.
        for (int i = 0; i < 6; i++)
        {
            EngineHost.Frame(0.125f);
        }
        Assert.Equal("8 FPS", fps.text); // the second window counts its frames over its own time
        // No toggle has been changed yet, so these are the manager's starting values: a 30 fps
        // target, quality level 1 and active particle objects.
        Assert.True(Application.targetFrameRate == 30 && QualitySettings.GetQualityLevel() == 1 && fx.activeSelf);

        // The three properties are switched off together. The frames that follow must lower the
        // quality level to 0, deactivate the objects in both toggle lists and make ParticleQuality
        // stop its system's emission.
        quality.Particles = quality.Shadows = quality.Scene3D = false;
        new GameObject("Clock").AddComponent<ScaleGameTime>().TimeScale = 0.5f;
        EngineHost.Frame();
        EngineHost.Frame();
        Assert.True(QualitySettings.GetQualityLevel() == 0 && !fx.activeSelf && !set.activeSelf);
        Assert.False(dust.GetComponent<ParticleSystem>().enableEmission);
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void TextboxAndBlackoutFade_CountdownColours_ScrollClamps_DisableOnAwake()
    {
        Image box = Ui<Image>("Box");
        Text label = Ui<Text>("Label");
        var textbox = box.gameObject.AddComponent<InGameUITextbox>();
        Set(Set(textbox, "_label", label), "_graphicsToFade", new Graphic[] { box, label });
        EngineHost.Frame();
        Assert.Equal(0f, label.color.a);
        // Show(text, 1, 0.5): after 1.3 s the text is set and the box alpha lies strictly between
        // 0.1 and 0.9, so the box is partway through a fade.
        textbox.Show("DRAW!", 1f, 0.5f);
        EngineHost.Run(1.3f);
        Assert.True(label.text == "DRAW!" && box.color.a > 0.1f && box.color.a < 0.9f);
        // A second Show before the first one ends starts the sequence again. The box is fully
        // opaque 0.9 s later, and the label is transparent after another second.
        textbox.Show("AGAIN", 1f, 0.5f);
        EngineHost.Run(0.9f);
        Assert.Equal(1f, box.color.a);
        EngineHost.Run(1f);
        Assert.Equal(0f, label.color.a);

        Image blackout = Ui<Image>("Blackout");
        // DoFade(true, 1) makes the blackout fully opaque at once, then fades it to near zero in
        // about one second.
        Set(blackout.gameObject.AddComponent<AnimatedFade>(), "_blackout", blackout).DoFade(true, 1f);
        Assert.Equal(1f, blackout.color.a);
        EngineHost.Run(1.1f);
        Assert.InRange(blackout.color.a, 0f, 0.05f);

        var countdown = new GameObject("Countdown").AddComponent<PlayTimeCountdown>();
        GameObject disabler = new GameObject("Disabler");
        Text seconds = Ui<Text>("Seconds");
        Image fill = Ui<Image>("Fill");
        Set(Set(Set(countdown, "_disabler", disabler), "_text", seconds), "_fill", fill);
        // The countdown needs Initialize before OnTurnStarting, which turns on the disabler
        // object. The first argument of UpdatePlayTimeLeft is the time used. With 15 of 20 used,
        // the fill is (20 − 15) / 20 = 0.25 and the text shows the 5 seconds left in red. With 4
        // used, it shows 16 in green.
        countdown.Initialize();
        countdown.OnTurnStarting();
        countdown.UpdatePlayTimeLeft(15f, 20f);
        Assert.True(disabler.activeSelf && fill.fillAmount == 0.25f && seconds.text == "5" && seconds.color == Color.red);
        countdown.UpdatePlayTimeLeft(4f, 20f);
        Assert.True(seconds.text == "16" && seconds.color == Color.green);
        countdown.OnTurnEnded();
        Assert.False(disabler.activeSelf);

        GameObject hidden = new GameObject("Hidden");
        RectTransform content = (RectTransform)Ui<Image>("Content").transform;
        content.sizeDelta = new Vector2(100, 300);
        content.anchoredPosition = new Vector2(0, 80);
        HowToPlayScroll scroll = null;
        // The components are created inside Deferred so that their startup runs when the block
        // ends. By the next line GoDisableOnAwake has deactivated hidden, passing over the null
        // list entry without failing, and the scroll has moved the content from y 80 back to 0.
        EngineHost.Deferred(() =>
        {
            Set(new GameObject("Disabler").AddComponent<GoDisableOnAwake>(), "_gameObjects", new List<GameObject> { null, hidden });
            scroll = Set(Set(Ui<HowToPlayScroll>("Page"), "_scrollable", content), "_scrollArea", content.gameObject);
        });
        Assert.False(hidden.activeSelf);
        Assert.Equal(0f, content.anchoredPosition.y);
        // BeginDrag records the start point. Moving the mouse to y 150 moves the content to 150,
        // and moving it to y 400 stops the content at 200.
        scroll.BeginDrag();
        EngineHost.MousePosition = new Vector3(0, 150);
        scroll.OnDrag();
        float dragged = content.anchoredPosition.y;
        EngineHost.MousePosition = new Vector3(0, 400);
        scroll.OnDrag();
        Assert.True(dragged == 150f && content.anchoredPosition.y == 200f); // clamped to the content beyond the view
    }

    [Fact]
    public void LerperCameraSnapshotsAndBlendShapes_SetAbsolutePoses()
    {
        RectTransform rect = (RectTransform)Ui<Image>("Card").transform;
        var lerper = new RectTransformLerper(rect.transform);
        rect.anchoredPosition = new Vector2(7, 7);
        // The lerp works from the pose captured when the lerper was created, not from the later
        // (7, 7). Halfway means (0,0)→(100,40) gives (50,20), scale 1→3 gives 2, and rotation 0→90
        // degrees gives 45.
        lerper.LerpAllAnchoredPosition(new Vector2(100, 40), Quaternion.Euler(0, 0, 90), Vector3.one * 3, 0.5f);
        Assert.True(rect.anchoredPosition == new Vector2(50, 20) && rect.localScale == Vector3.one * 2 && Mathf.Abs(rect.localEulerAngles.z - 45f) < 0.01f);

        Transform cam = new GameObject("Cam").transform;
        Transform follow = new GameObject("Follow").transform;
        Transform rig = new GameObject("Rig").transform;
        rig.rotation = Quaternion.Euler(0, 90, 0);
        follow.SetParent(rig); // the camera takes the follow's world rotation
        follow.localRotation = Quaternion.Euler(10, 0, 0);
        follow.position = new Vector3(5, 0, 0);
        cam.position = new Vector3(1, 2, 3);
        var snapshots = new GameObject("Snaps").AddComponent<CameraPositionSnapShot>();
        Set(Set(snapshots, "_cam", cam), "_cameraPositions", new List<CameraPosRot> { new CameraPosRot(Vector3.zero, Quaternion.identity) { FollowTransform = follow } });
        // StoreCameraPosition adds the camera's current pose after the one preset, so that pose is
        // index 1. Index 0 has a FollowTransform, so SetCameraPosition(0) copies the follow's
        // world position and rotation instead of the preset's zero pose.
        snapshots.StoreCameraPosition();
        cam.position = Vector3.zero;
        snapshots.SetCameraPosition(1);
        Assert.Equal(new Vector3(1, 2, 3), cam.position);
        snapshots.SetCameraPosition(0);
        Assert.True(follow.position == cam.position && follow.rotation == cam.rotation);

        var blender = new GameObject("Face").AddComponent<BlendShapeBlender>();
        blender.Renderer = blender.gameObject.AddComponent<SkinnedMeshRenderer>();
        blender.SetIndex(2, 40f);
        Assert.Equal(40f, blender.Renderer.GetBlendShapeWeight(2));
    }

    [Fact]
    public void CowboyEventsStateAudioAndButtonAudio_PlayTheirClips()
    {
        var cowboy = new GameObject("Cowboy").AddComponent<CowboyAnimator>();
        cowboy.Source = cowboy.gameObject.AddComponent<AudioSource>();
        cowboy.GunTipSocket = new GameObject("GunTip").transform;
        cowboy.GunFireParticlePrefab = EngineHost.MakeTemplate(new GameObject("Flash", typeof(ParticleSystem))).GetComponent<ParticleSystem>();
        cowboy.GunDrawSound = cowboy.DeathSound = cowboy.BodyHitFloorSound = Clip("Thud");
        cowboy.ShootSound = Clip("Bang");
        // The source is stopped before each event, so isPlaying shows that this event, and not an
        // earlier one, started a sound.
        foreach (string animationEvent in new[] { "OnGunDrew", "OnDeath", "OnBodyHitFloor" })
        {
            cowboy.Source.Stop();
            cowboy.gameObject.SendMessage(animationEvent);
            Assert.True(cowboy.Source.isPlaying, animationEvent);
        }
        // OnGunFired plays ShootSound and instantiates the flash template as a child of the gun
        // tip.
        cowboy.gameObject.SendMessage("OnGunFired");
        Assert.True(cowboy.Source.clip == cowboy.ShootSound && cowboy.Source.isPlaying);
        Assert.Equal("Flash(Clone)", cowboy.GunTipSocket.GetChild(0).name);

        var player = ScriptableObject.CreateInstance<AnimatorStateAudioPlayer>();
        // ScheduledClip is a private nested type, so the array is built through reflection: one
        // entry that starts its clip at normalized time 0.5.
        Type clipType = typeof(AnimatorStateAudioPlayer).GetNestedType("ScheduledClip", BindingFlags.NonPublic);
        Array clips = Array.CreateInstance(clipType, 1);
        clips.SetValue(Set(Set(Activator.CreateInstance(clipType, true), "clip", Clip("Spur")), "normalizedStartTime", 0.5f), 0);
        Set(player, "scheduledClips", clips);
        var animator = new GameObject("Rider").AddComponent<Animator>();
        // While Walking is true the rider is in Walk. Nothing plays at 0.3 s and the clip is
        // playing by 0.6 s. Re-entering the state plays the clip again through the one AudioSource
        // the behaviour added to the animator's object.
        animator.states.Add(new AnimatorStateRule { state = "Walk", parameter = "Walking", behaviours = { player } });
        animator.SetBool("Walking", true);
        EngineHost.Run(0.3f);
        AudioSource source = animator.GetComponent<AudioSource>();
        Assert.False(source.isPlaying);
        EngineHost.Run(0.3f);
        Assert.True(source.isPlaying);
        source.Stop();
        EngineHost.Run(1f);
        Assert.False(source.isPlaying); // once per entry into the state
        animator.SetBool("Walking", false);
        EngineHost.Frame();
        animator.SetBool("Walking", true);
        EngineHost.Run(0.6f);
        Assert.True(source.isPlaying && animator.GetComponents<AudioSource>().Length == 1);

        var button = new GameObject("Button").AddComponent<ButtonAudio>();
        Set(button, "onUpClip", Clip("Click"));
        // A pointer-up with a non-zero delta counts as a drag and stays silent. A zero delta plays
        // the click through the shared static source.
        button.OnPointerUp(new PointerEventData { delta = new Vector2(0, 5) });
        Assert.False(ButtonAudio.AudioSource.isPlaying);
        button.OnPointerUp(new PointerEventData());
        Assert.True(ButtonAudio.AudioSource.isPlaying);
    }

    /// <summary>
    /// The Updates counter shows whether GestureEngine still calls a listener after it has been
    /// removed.
    /// </summary>
    class Gesture : IGestureListener
    {
        public int Updates;
        public void Update() => Updates++;
    }

    [Fact]
    public void PoolsHistoryChatFormattingKeysAndGestures()
    {
        GameObject bullet = new GameObject("Bullet"), spent = new GameObject("Spent");
        var pools = new GameObject("Pools").AddComponent<PrefabPoolCollection>();
        pools.Entries.Add(new GameObjectPool { Prefab = new GameObject("Coin") });
        pools.Entries.Add(new GameObjectPool { Prefab = bullet, Instances = { spent } });
        // The indexer finds an entry by prefab name regardless of case ("BULLET" finds Bullet) or
        // by the prefab's transform, and returns null for an unknown name.
        Assert.True(pools["BULLET"] == pools.Entries[1] && pools[bullet.transform] == pools.Entries[1] && pools["Rock"] == null);
        // Reset destroys each pooled instance and empties the instance lists but keeps the
        // entries. The destroyed object only compares equal to null after the next frame.
        pools.Reset();
        EngineHost.Frame();
        Assert.True(spent == null && pools.Entries.Count == 2 && pools[bullet].Instances.Count == 0);

        // With capacity 3, storing a, b, c, d drops a. Entries run from newest to oldest, and
        // Retrieve counts from 1, so 0 and 4 are out of range and return null.
        var history = new History<string>(3);
        foreach (string entry in new[] { "a", "b", "c", "d" })
        {
            history.Store(entry);
        }
        Assert.Equal(new[] { "d", "c", "b" }, history.Entries);
        Assert.True(history.Retrieve(1) == "d" && history.Retrieve(3) == "b" && history.Retrieve(0) == null && history.Retrieve(4) == null);

        var channel = new ChatChannel("saloon");
        channel.Add("ann", "howdy");
        channel.Add(new[] { "bob", "cy" }, new object[] { 1, 2 });
        Assert.True(channel.MessageCount == 3 && channel.Senders[2] == "cy" && (int)channel.Messages[2] == 2);

        CultureInfo culture = CultureInfo.CurrentCulture;
        // The invariant culture fixes the separators to ',' for thousands and '.' for decimals.
        // Digits per component (1, 0, 2) turn 1234.56 into 1,234.6, 2 into 2 and −3 into -3.00.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("1,234.6;2;-3.00", new Vector3StringFormatter(1, 0, 2) { Delimiter = ";" }.Format(new Vector3(1234.56f, 2f, -3f)));
        CultureInfo.CurrentCulture = culture;

        // Mapped keys turn into their character, and a key with no mapping, such as A, gives an
        // empty string.
        Assert.Equal("`↑", KeyCodeToUnicodeConverter.Convert(KeyCode.BackQuote) + KeyCodeToUnicodeConverter.Convert(KeyCode.UpArrow));
        Assert.Equal(string.Empty, KeyCodeToUnicodeConverter.Convert(KeyCode.A));

        var gesture = new Gesture();
        // The listener gets one Update while registered and none after Remove, so the count ends
        // at 1.
        GestureEngine.Add(gesture);
        GestureEngine.Update();
        GestureEngine.Remove(gesture);
        GestureEngine.Update();
        Assert.Equal(1, gesture.Updates);
    }

    static IEnumerator After(float seconds, List<string> log, string entry)
    {
        // The entry is logged only after the wait has passed on the host's clock.
        yield return new WaitForSeconds(seconds);
        log.Add(entry);
    }

    [Fact]
    public void CoroutineSpecialistAndJobs_RunRoutinesOnTheirOwnHosts()
    {
        var log = new List<string>();
        // Both routines wait 0.5 s, so the log is empty at 0.3 s and holds both entries at 0.6 s,
        // the specialist's first. Adding JobManager makes it the static instance that Job.make
        // runs on.
        CoroutineSpecialist.StartNew(After(0.5f, log, "special"));
        var jobs = new GameObject("Jobs").AddComponent<JobManager>();
        Assert.Same(jobs, JobManager.instance);
        Job.make(After(0.5f, log, "job"));
        EngineHost.Run(0.3f);
        Assert.Empty(log);
        EngineHost.Run(0.3f);
        Assert.Equal(new[] { "special", "job" }, log);

        // Once its host object is destroyed, CoroutineSpecialist.StartNew must create a new one,
        // and a zero wait finishes within one frame.
        UnityEngine.Object.DestroyImmediate(GameObject.Find("CoroutineSpecialist"));
        CoroutineSpecialist.StartNew(After(0f, log, "again"));
        EngineHost.Frame();
        Assert.Equal("again", log[2]);
    }
}

// The Inspector's debug buttons, pressed as the start's `send <path> <method>` does.
public class InspectorButtonTests : SceneTest
{
    // How far the hand at path is from z degrees.
    static float Off(string path, float z) => Mathf.Abs(Mathf.Repeat(GameObject.Find(path).transform.eulerAngles.z - z + 180f, 360f) - 180f);

    [Fact]
    public void HopperClockAndCardAnimDebug()
    {
        Start(("MATCHES_PLAYED", 1));
        // A one-second start delay lets the hopper's Test deal within the 3-second wait. The dealt
        // card must then sit exactly on its slot.
        Set(GameObject.Find("3DPlayArea/PlayerHopper").GetComponent<Hopper>(), "startDelay", 1f);
        Do("click DailyReward/Panel/Claim", "send 3DPlayArea/PlayerHopper Test", "wait 3");
        Assert.Contains("click  3DPlayArea/PlayerHopper/Slot1/Card(Clone)", Screen());
        Assert.Equal(GameObject.Find("3DPlayArea/PlayerHopper/Slot1").transform.position, GameObject.Find("3DPlayArea/PlayerHopper/Slot1/Card(Clone)").transform.position);

        // After DoRoundSequence the hands rest at 240 and 0 degrees. HourTransition then moves the
        // hour hand on to 270, and MinuiteRotation moves the minute hand to about 180.
        Do("send 3DClock DoRoundSequence", "wait 11");
        Assert.True(Off("3DClock/HourHand", 240) < 1 && Off("3DClock/MinuteHand", 0) < 1);
        Do("send 3DClock HourTransition", "send 3DClock MinuiteRotation", "wait 5");
        Assert.True(Off("3DClock/HourHand", 270) < 1 && Off("3DClock/MinuteHand", 180) < 10);

        GameObject.Find("3DPlayArea").AddComponent<CardAnimDebug>();
        // The short wait lets the added CardAnimDebug start before its buttons are sent. DealCards
        // first clears the hoppers.
        Do("wait 0.1", "send 3DPlayArea DealCards", "wait 2");
        string screen = Screen();
        Assert.Contains("card   3DPlayArea/HandA/Slot1/Card(Clone): " + CardDescriptor.GetCardById(0).Number, screen);
        Assert.DoesNotContain("PlayerHopper/Slot1/Card", screen); // Initialize cleared the hoppers
        Do("send 3DPlayArea FlipCardsDown", "wait 1");
        Assert.DoesNotContain("card   ", Screen());
        Do("send 3DPlayArea FlipCardsUp", "wait 1", "send 3DPlayArea CollapseCards");
        Assert.Contains("card   3DPlayArea/HandA/Slot5", Screen());
        // CollapseCards sets IsSwapping on each hand card's animator, and RevealCards clears it
        // again.
        HandCard card = GameObject.Find("3DPlayArea/HandB/Slot1/Card(Clone)").GetComponent<HandCard>();
        Assert.True(card.animator.GetBool("IsSwapping"));
        Do("send 3DPlayArea RevealCards");
        Assert.False(card.animator.GetBool("IsSwapping"));
        Do("send 3DPlayArea SwapHands", "wait 2");
        Assert.Equal(new Vector3(0, 3, 0), GameObject.Find("3DPlayArea/HandA").transform.localPosition);
    }

    [Fact]
    public void ResultsScreenRewardPopupAndWinLossPunch()
    {
        UnityEngine.Random.InitState(1); // seeds the deck: a loss
        Start(("MATCHES_PLAYED", 1));
        // The flow claims the daily reward, plays the first duel through betting, waits out the
        // match, then continues to the results and plays the debug reward.
        Do("click DailyReward/Panel/Claim", "click MainMenu(Clone)/Menu/FirstDuel", "wait 3", "click PreGame(Clone)/Betting/Go", "wait 100",
           "click Results/TapToContinue", "wait 5", "send Results DebugPlayReward", "wait 1.5");
        Assert.Contains("text   Results/Winnings/TierUp/Text: Test reward", Screen());

        // DebugWinLossText changes the result's scale, which returns to exactly one within 1.5 s.
        Do("send Results DebugWinLossText");
        Transform result = GameObject.Find("Results/Player/Result").transform;
        Assert.NotEqual(Vector3.one, result.localScale);
        Do("wait 1.5");
        Assert.Equal(Vector3.one, result.localScale);
    }
}
