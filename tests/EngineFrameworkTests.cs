/*
 * A shared log records every callback in order, so each assertion compares a whole sequence of
 * scene, state-machine, signal and UI-controller events. Scenes are registered as builders that
 * create a Scene marker and one content object, and the builds counter tells a reused scene from a
 * rebuilt one.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Messaging;
using Engine.Systems.FSM;
using UnityEngine;
using Xunit;

public class EngineFrameworkTests : FreshEngineTest
{
    readonly List<string> log = new List<string>();
    int builds;

    // A scene as the host registers it: its marker (named after it) and one root object of content.
    void Register(string name, string content)
    {
        EngineHost.RegisterScene(name, () =>
        {
            builds++;
            var marker = new GameObject(name).AddComponent<Scene>();
            marker.SceneName = name;
            marker.RootGOs.Add(new GameObject(content));
            marker.Unloaded += s => log.Add("unloaded " + s.SceneName);
        });
    }

    [Fact]
    public void SceneStreamer_LoadsAfterPostLoadFrames_RepeatCompletesAtOnce_ReloadsAndUnloads_SkipsAMissingScene()
    {
        Register("Level", "Rock");
        Register("Extra", "Tree");
        Action<Scene> raised = s => log.Add("loaded " + s.SceneName);
        SceneStreamer.SceneLoaded += raised;
        try
        {
            Scene level = null, again = null, extra = null;
            SceneStreamer streamer = SceneStreamer.Instance;
            // An unregistered name is dropped without running its callback, so "missing" never
            // appears in the final log.
            SceneStreamer.Load("Missing", s => log.Add("missing")); // not in the build: dropped
            SceneStreamer.Load("Level", s => level = s);
            streamer.LoadScene("Level", s => again = s); // queued behind the first
            // The loop waits up to 10 frames for Rock to appear. The callback runs on the fourth
            // frame after that, and the queued second request completes one frame later with the
            // same Scene, so Level is built once.
            for (int i = 0; i < 10 && GameObject.Find("Rock") == null; i++)
            {
                EngineHost.Frame();
            }
            EngineHost.Frame(); EngineHost.Frame(); EngineHost.Frame();
            Assert.Null(level);
            EngineHost.Frame();
            Assert.True(level.SceneName == "Level" && again == null);
            EngineHost.Frame();
            Assert.True(again == level && builds == 1);

            Time.fixedDeltaTime = 0.05f;
            // With these flags Extra is built at once alongside Level, and fixedDeltaTime keeps
            // its 0.05.
            streamer.LoadScene("Extra", s => extra = s, false, true);
            Assert.True(GameObject.Find("Tree") != null && GameObject.Find("Rock") != null && Time.fixedDeltaTime == 0.05f);
            EngineHost.Run(0.2f);
            Assert.Same(extra, streamer.GetLoadedScene("Extra"));

            // Level is unloaded first and then rebuilt, so builds reaches 3: Level twice and Extra
            // once.
            streamer.LoadScene("Level", s => again = s, true, true); // the old copy goes first
            Assert.Equal("unloaded Level", log[3]);
            EngineHost.Run(0.3f);
            Assert.True(level == null && again != null && builds == 3);

            streamer.UnloadScene("Extra");
            again.gameObject.SendMessage("Unload"); // the Inspector's "Unload" button
            EngineHost.Frame();
            Assert.True(extra == null && again == null && GameObject.Find("Tree") == null && GameObject.Find("Rock") == null);
            Assert.False(streamer.IsSceneLoaded("Extra") || streamer.IsSceneLoaded("Level"));
            Assert.Equal(new[] { "loaded Level", "loaded Level", "loaded Extra", "unloaded Level", "loaded Level", "unloaded Extra", "unloaded Level" }, log);
        }
        finally
        {
            SceneStreamer.SceneLoaded -= raised;
        }
    }

    enum Key { Idle, Play, Missing }

    class Ping : ISignal { }
    class Pong : Ping { }

    class LoggingState : State<Key>
    {
        readonly List<string> log;
        readonly string name;

        public LoggingState(string name, List<string> log)
        {
            this.name = name;
            this.log = log;
            // Of the two Ping handlers only the one registered last ever runs, because the
            // throwing one never fires in this test.
            AddSignalHandler<Ping>(s => throw new InvalidOperationException());
            AddSignalHandler<Ping>(s => log.Add(name + " " + s.GetType().Name));
        }

        protected override void OnInit() => log.Add("init " + name);
        protected override void OnEnter() => log.Add("enter " + name);
        protected override void OnExit() => log.Add("exit " + name);
    }

    [Fact]
    public void StateMachine_InitOnceEnterOnceTransitionsAndSignalsByExactType()
    {
        var machine = new BasicStateMachine<Key>();
        var idle = new LoggingState("idle", log);
        var play = new LoggingState("play", log);
        machine.AddState(Key.Idle, idle);
        machine.AddState(Key.Play, play);
        machine.AddTransition("Start", Key.Idle, Key.Play);
        // Calling Run twice and then going to the current state twice still gives each state one
        // init and Idle one enter.
        machine.Run();
        machine.Run();
        machine.Goto(Key.Idle);
        machine.Goto(Key.Idle);
        Assert.Equal(new[] { "init idle", "init play", "enter idle" }, log);

        // Play was never added for Missing's key, so the Goto throws and Idle stays current.
        Assert.ThrowsAny<Exception>(() => machine.Goto(Key.Missing));
        Assert.True(idle.IsRunning);
        // Transition names match regardless of case. "stop" is not defined, while "START" from
        // Idle moves to Play. Goto(Play, true) then exits and re-enters the current state.
        Assert.False(machine.AttemptTransition("stop"));
        Assert.True(idle.AttemptTransition("START"));
        machine.Goto(Key.Play, true);
        Assert.Equal(new[] { "exit idle", "enter play", "exit play", "enter play" }, log.GetRange(3, 4));

        log.Clear();
        machine.SendSignal(new Ping());
        // Pong derives from Ping but logs nothing, because handlers match the exact signal type.
        machine.SendSignal(new Pong());
        Assert.Equal(new[] { "play Ping" }, log);

        log.Clear();
        Game.Signals.Broadcast(new Ping()); // every state hears the hub, current or not
        Assert.Equal(new[] { "idle Ping", "play Ping" }, log);
    }

    class Activity : UIActivity
    {
        readonly List<string> log;

        public Activity(string name, Engine.UIController controller, List<string> log) : base(name, controller)
        {
            this.log = log;
            // The "Tap" handler receives the controller's "TAP", so signal names also match
            // regardless of case.
            AddSignalHandler("Tap", s => log.Add(Name + " got " + s));
        }

        protected override void OnBegin() => log.Add("begin " + Name);
        protected override void OnEnd(UIActivity next) => log.Add("end " + Name);
    }

    // A transition step that completes when the test says so (a tween or a fade would).
    class Step : UIAction
    {
        public Action<UIAction> Done;

        /// <summary>
        /// Attempt only stores the completion callback. The test finishes each step by calling
        /// Done.
        /// </summary>
        public override bool Attempt(Action<UIAction> onComplete) => (Done = onComplete) != null;
    }

    [Fact]
    public void UIController_RequestRunsActionsThenBegins_ForceSwitchesAtOnce_SignalsReachCurrent()
    {
        var controller = new Engine.UIController();
        var menu = new Activity("Menu", controller, log);
        var game = new Activity("Game", controller, log);
        var shop = new Activity("Shop", controller, log);
        Step fade = new Step(), slide = new Step();
        // Menu to Game runs fade, then slide. Slide is not attempted until fade completes, and
        // Game does not begin until both have.
        menu.AddTransition(game, fade, slide);
        game.AddTransition(menu, new Step());
        game.AddTransition(shop);
        controller.ActivityChanging += (to, from) => log.Add("changing " + from?.Name + ">" + to.Name);
        controller.ActivityChanged += (to, from) => log.Add("changed " + from?.Name + ">" + to.Name);
        // Setting CurrentActivity directly raises only ActivityChanged, with a null source, and
        // begins Menu.
        controller.CurrentActivity = menu;

        // Menu has no transition to Shop, so the request is refused.
        Assert.False(menu.RequestActivity("Shop"));
        Assert.True(menu.RequestActivity("Game"));
        Assert.True(controller.IsTransitioning && slide.Done == null);
        fade.Done(fade);
        Assert.False(game.IsRunning);
        slide.Done(slide);
        Assert.Same(game, controller.CurrentActivity);
        Assert.False(controller.IsTransitioning);
        controller.Signal("TAP");
        Assert.Equal(new[] { "changed >Menu", "begin Menu", "changing Menu>Game", "end Menu", "changed Menu>Game", "begin Game", "Game got TAP" }, log);

        log.Clear();
        // ForceActivity skips the transition's steps and the ActivityChanging event.
        Assert.True(controller.ForceActivity("Menu"));
        Assert.Equal(new[] { "end Game", "changed Game>Menu", "begin Menu" }, log);

        controller.CurrentActivity = game;
        Assert.True(controller.RequestActivity("Shop")); // a transition with no actions completes at once
        Assert.True(shop.IsRunning && !game.IsRunning && !controller.IsTransitioning);
    }
}
