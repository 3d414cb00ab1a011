/*
 * Builds the match part of the scene in code. BuildPlayArea makes Showdown, the two cameras, two
 * five-slot piles and two five-slot hoppers, and the clock; the piles and hoppers all share one
 * card template, and the pile slots share one dust template. BuildInGamePrefab and
 * BuildPreGamePrefab build the overlay and the pre-game screen with its betting wheel.
 * GameHost.Wheel looks up the tier children GoldText and PadLock by name, and the wheel's
 * greyed-out material by reference, when it prints the screen, so renaming them changes what the
 * screen command reports.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Showdown (cameras, turn length, sounds), SCENE's animator, the 3D play area with its card prefab, the clock
    /// (returned: Build hands it the results screen it hides under, made later).
    /// </summary>
    private static UIClock3D BuildPlayArea()
    {
        var showdown = new GameObject("Showdown").AddComponent<Showdown>();
        // The MainCamera tag is what Unity's Camera.main looks for, so this camera is the one that
        // property returns.
        Camera mainCamera = Node3D("Main Camera", showdown.transform, new Vector3(0, 0, -10)).AddComponent<Camera>();
        mainCamera.tag = "MainCamera";
        // Only DongSound gets a clip here; any other GameSounds field keeps its default.
        GameSounds sounds = showdown.gameObject.AddComponent<GameSounds>();
        sounds.DongSound = MatchClip("Dong");
        showdown.Sounds = sounds;
        showdown.TurnDuration = 10f;

        // PreGameUI and ResultsScreen set "InGame".
        new GameObject("SCENE").AddComponent<Animator>();

        var area = new GameObject("3DPlayArea");
        Camera cardCamera = Node3D("Camera", area.transform, new Vector3(0, 0, -10)).AddComponent<Camera>();
        // The main camera and the card camera are the ones Showdown treats as the match's cameras,
        // off at the menu.
        showdown.sceneCameras = new[] { mainCamera, cardCamera };
        GameObject card = BuildCard();

        // One dust template is shared by all ten CardSlots, five in each pile.
        ParticleSystem dust = Prefab<ParticleSystem>(new GameObject("DustCloud", typeof(ParticleSystem)));
        // The piles change sides at each swap, so their names say nothing of whose hand they hold.
        Pile handA = BuildPile("HandA", area.transform, new Vector3(0, -3, 0), card, dust);
        Pile handB = BuildPile("HandB", area.transform, new Vector3(0, 3, 0), card, dust);
        // Turning HandB half a turn about z makes it face down the screen and mirrors its slot
        // order: Slot1 at local x -3 ends up at world x +3.
        handB.transform.eulerAngles = new Vector3(0, 0, 180);

        PlayArea3D playArea = area.AddComponent<PlayArea3D>();
        Set(playArea, "_handSwapCurve", Linear());
        Set(playArea, "_handSwapRotCurve", Linear());
        Set(playArea, "_playerHand", handA);
        Set(playArea, "_opponentHand", handB);
        // The hoppers sit at y -1 and y +1, between the hands at -3 and +3. Both get the card
        // camera's transform, not the main camera's.
        Set(playArea, "_playerHopper", BuildHopper("PlayerHopper", area.transform, new Vector3(0, -1, 0), card, cardCamera.transform));
        Set(playArea, "_opponentHopper", BuildHopper("RivalHopper", area.transform, new Vector3(0, 1, 0), card, cardCamera.transform));
        Set(playArea, "_opponentHandResultsPos", new Vector3(0, 2, 0));

        var clock = new GameObject("3DClock");
        // The clock is tagged 3DUIClock.
        clock.tag = "3DUIClock";
        GameObject face = Node3D("Face", clock.transform);
        face.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive")) { name = "Clock" };
        UIClock3D clock3D = clock.AddComponent<UIClock3D>();
        Set(clock3D, "_hourHand", Node3D("HourHand", clock.transform).transform);
        Set(clock3D, "_minuteHand", Node3D("MinuteHand", clock.transform).transform);
        Set(clock3D, "_clock", face.transform);
        Set(clock3D, "_fadeUpCurve", Linear());
        Set(clock3D, "_fadeTint", new Color(1, 1, 1, 0.2f));
        return clock3D;
    }

    /// <summary>The card prefab: HandCard, its Animator (FaceUp while IsFaceUp or IsRevealed), CardTrigger, collider, renderer, glow.</summary>
    private static GameObject BuildCard()
    {
        var card = new GameObject("Card");
        // The Glow child gives the card a particle system of its own, apart from the card's
        // renderer.
        Node3D("Glow", card.transform).AddComponent<ParticleSystem>();
        SkinnedMeshRenderer renderer = card.AddComponent<SkinnedMeshRenderer>();
        // GameHost.Dimmed reads this material's colour through the card's Renderer. If the
        // brightest of r, g and b is under 0.5, for example (0.4, 0.4, 0.4), the screen command
        // marks the card "(dimmed)".
        renderer.sharedMaterial = new Material(Shader.Find("Card")) { name = "Card" };
        HandCard hand = card.AddComponent<HandCard>();
        // The results' final reveal (IsRevealed) shows the faces too, so the screen lists both hands there.
        List<AnimatorStateRule> states = card.AddComponent<Animator>().states;
        states.Add(new AnimatorStateRule { state = "FaceUp", parameter = "IsFaceUp" });
        states.Add(new AnimatorStateRule { state = "FaceUp", parameter = "IsRevealed" });
        // CardTrigger and HandCard sit on the same object; _hc points the trigger back at that
        // HandCard.
        Set(card.AddComponent<CardTrigger>(), "_hc", hand);
        Set(hand, "_boxCol", card.AddComponent<BoxCollider>());
        Set(hand, "_defaultCardFront", Blank("CardFront"));
        hand.CardBack = Blank("CardBack");
        Set(hand, "_cardFadeDuration", 0.2f);
        Set(hand, "_cardFadeCurve", Linear());
        Set(hand, "_cardAngleCurve", Linear());
        Set(hand, "_cardPushBackCurve", Linear());
        Set(hand, "cardRenderer", renderer);
        Set(hand, "cardTappedAudioClip", MatchClip("CardTap"));
        // The result is the one card object that both piles and both hoppers receive as _3DCard.
        return EngineHost.MakeTemplate(card);
    }

    /// <summary>A hand of five CardSlots (Slot1..Slot5, left to right), each with its dust cloud template.</summary>
    private static Pile BuildPile(string name, Transform parent, Vector3 position, GameObject card, ParticleSystem dust)
    {
        GameObject go = Node3D(name, parent, position);
        for (int i = 0; i < 5; i++)
        {
            // Slot x positions are i * 1.5 - 3, giving -3, -1.5, 0, 1.5 and 3, centred on the
            // pile. Each slot is a CardSlot holding the shared dust template.
            Set(Node3D("Slot" + (i + 1), go.transform, new Vector3(i * 1.5f - 3f, 0, 0)).AddComponent<CardSlot>(), "_dustCloud", dust);
        }
        Pile pile = go.AddComponent<Pile>();
        Set(pile, "_3DCard", card);
        Set(pile, "audioSource", go.AddComponent<AudioSource>());
        Set(pile, "dealCardAudioClips", new[] { MatchClip("Deal") });
        Set(pile, "flipCardAudioClips", new[] { MatchClip("Flip") });
        Set(pile, "passCardAudioClips", new[] { MatchClip("Pass") });
        return pile;
    }

    /// <summary>A tray of five slots (Slot1..Slot5) the played cards fly into.</summary>
    private static Hopper BuildHopper(string name, Transform parent, Vector3 position, GameObject card, Transform cardCamera)
    {
        GameObject go = Node3D(name, parent, position);
        var slots = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // Hopper slots are plain transforms with no CardSlot. They are packed tighter than the
            // hand slots: i * 0.8 - 1.6 gives -1.6, -0.8, 0, 0.8 and 1.6.
            slots[i] = Node3D("Slot" + (i + 1), go.transform, new Vector3(i * 0.8f - 1.6f, 0, 0)).transform;
        }
        Hopper hopper = go.AddComponent<Hopper>();
        Set(hopper, "slotTransforms", slots);
        Set(hopper, "cardCameraTransform", cardCamera);
        Set(hopper, "riseDuration", 0.5f);
        Set(hopper, "holdDuration", 0.25f);
        Set(hopper, "toHopperDuration", 0.5f);
        Set(hopper, "_3DCard", card);
        // The Start node is 2 units under the hopper, at local y -2.
        Set(hopper, "_startPosTransform", Node3D("Start", go.transform, new Vector3(0, -2, 0)).transform);
        Set(hopper, "audioSource", go.AddComponent<AudioSource>());
        Set(hopper, "placeInHopperAudioClip", MatchClip("PlaceInHopper"));
        return hopper;
    }

    /// <summary>The in-game overlay: the message box, the bong label at each turn's end, the locked panel after a play.</summary>
    private static InGameUI BuildInGamePrefab()
    {
        GameObject root = Node("InGame", null);
        InGameUI ui = root.AddComponent<InGameUI>();
        GameObject box = Node("Message", root.transform);
        InGameUITextbox textbox = box.AddComponent<InGameUITextbox>();
        Text label = Label("Text", box.transform);
        Set(textbox, "_label", label);
        // Fading the message box fades both its background Image and its label together.
        Set(textbox, "_graphicsToFade", new Graphic[] { box.AddComponent<Image>(), label });
        Set(ui, "_textbox", textbox);
        GameObject bong = Node("Bong", root.transform, false);
        Label("Text", bong.transform, "BONG!");
        Set(ui, "_bongLabel", bong);
        GameObject locked = Node("Locked", root.transform, false);
        Label("Text", locked.transform, "LOCKED IN");
        Set(ui, "_lockedPanel", locked);
        Set(ui, "_durationBeforeLockedAppears", 2f);
        return Prefab<InGameUI>(root);
    }

    /// <summary>
    /// The pre-game screen: the rival's status, portrait, alias and wins, and the betting wheel. The wheel's
    /// ScrollRect (Betting/Wheel) has its pivot at the bottom, so the content rests with the first tier in the
    /// middle and each drag of -40 (440 / 11 tiers) brings the next tier to the middle.
    /// </summary>
    private static PreGameUI BuildPreGamePrefab()
    {
        GameObject root = Node("PreGame", null);
        PreGameUI ui = root.AddComponent<PreGameUI>();
        // GameHost.FadedOut skips the texts under any CanvasGroup whose alpha is 0 or less, on the
        // object or above it. While this group is faded out, the screen command lists none of the
        // pre-game texts.
        Set(ui, "canvasGroup", root.AddComponent<CanvasGroup>());
        GameObject rival = Node("Rival", root.transform);
        Set(ui, "_opponentStatus", Label("Status", rival.transform));
        Set(ui, "_opponentImage", Node("Portrait", rival.transform).AddComponent<Image>());
        Set(ui, "_opponentName", Label("Name", rival.transform));
        Set(ui, "_opponentWins", Label("Wins", rival.transform, "[w] WINS"));

        GameObject betting = Node("Betting", root.transform);
        GoldBettingUI gold = betting.AddComponent<GoldBettingUI>();
        Set(ui, "_goldBettingParent", betting);
        Set(ui, "goldBettingUI", gold);

        GameObject wheel = Node("Wheel", betting.transform);
        var view = (RectTransform)wheel.transform;
        view.sizeDelta = new Vector2(200, 440);
        view.pivot = new Vector2(0.5f, 0);
        ScrollRect scroll = wheel.AddComponent<ScrollRect>();
        // With horizontal scrolling off, only the vertical delta counts. GameHost.Drag sends the
        // pointer delta as (0, dy), so a drag moves the content up or down only.
        scroll.horizontal = false;
        scroll.content = (RectTransform)Node("Content", wheel.transform).transform;
        // The content's pivot is at its top, while the view's pivot is at its bottom.
        scroll.content.pivot = new Vector2(0.5f, 1);
        Set(gold, "scrollRect", scroll);

        // The tiers stack between the extents; the one nearest the middle (the original's place) is in front.
        GameObject tiers = Node("Tiers", betting.transform);
        Transform top = Node("Top", tiers.transform).transform;
        // Top and Bottom are 320 apart, at +160 and -160, and the middle of the wheel lies at 0
        // between them.
        top.localPosition = new Vector3(0, 160, 0);
        Set(gold, "topScrollExtent", top);
        Transform bottom = Node("Bottom", tiers.transform).transform;
        bottom.localPosition = new Vector3(0, -160, 0);
        Set(gold, "bottomScrollExtent", bottom);
        GameObject tier = Node("Tier", tiers.transform);
        tier.AddComponent<Image>().material = new Material(Shader.Find("UI/Default")) { name = "BetAmount" };
        // GameHost.Amount reads this GoldText label and strips its rich-text tags to print each
        // tier's amount.
        Label("GoldText", tier.transform);
        Label("WinReqText", tier.transform);
        // GameHost.Wheel prints a tier as "(locked)" while its PadLock child is active.
        Node("PadLock", tier.transform);
        Set(gold, "betAmountButtonOriginal", tier.transform);
        // GameHost.Wheel compares each tier Image's material to this exact material object and
        // prints "(greyed)" on a match. A different material with the same look would not count.
        Set(gold, "betAmountUnavailableMaterial", new Material(Shader.Find("UI/Greyscale")) { name = "BetAmountUnavailable" });
        Set(gold, "highlightColor", Color.white);
        Set(gold, "lowlightColor", new Color(0.5f, 0.5f, 0.5f, 1));

        Set(gold, "selectedArrowL", Node("ArrowL", betting.transform).transform);
        Set(gold, "selectedArrowR", Node("ArrowR", betting.transform).transform);
        Set(gold, "countdownText", Label("Countdown", betting.transform));
        Set(gold, "scrollClick", MatchClip("ScrollClick"));
        Set(gold, "_greyOutMask", Node("GreyOut", betting.transform));
        Btn("Exit", betting.transform, gold, "OnExitButtonPressed", "EXIT");
        Button go = Btn("Go", betting.transform, null, null, "GO!");
        // The Go button is wired to the wheel's OnAmountButtonPressed with the button's own
        // GameObject as the argument. Its onClick runs when GameHost.Click reaches the button's
        // pointer-click handler.
        go.onClick.AddPersistentListener(gold, "OnAmountButtonPressed", go.gameObject);
        Set(ui, "_goButton", go.gameObject);
        return Prefab<PreGameUI>(root);
    }

    private static AudioClip MatchClip(string name)
    {
        // Each sound is a zero-length mono clip at 44100 Hz, identified only by its name.
        return AudioClip.Create(name, 0, 1, 44100, false);
    }
}
