/*
 * Builds a scrolling wheel of bet-tier buttons, lets the player pick a tier by scrolling, and
 * places the bet through GoldBettingLogic when a button is pressed or an attached timer completes.
 * Start clones the template button once per tier and sizes the scroll content so that only tiers
 * both affordable and unlocked can be reached. Each Update maps the scroll offset onto button
 * position, scale and color, and takes the button nearest the template's resting spot as the
 * selection. ConfirmBet places at most one bet, then freezes the wheel and raises onBetConfirmed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GoldBettingUI : MonoBehaviour {
    [SerializeField] private Transform betAmountButtonOriginal;
    [SerializeField] private Transform topScrollExtent;
    [SerializeField] private Transform bottomScrollExtent;
    [SerializeField] private Transform selectedArrowL;
    [SerializeField] private Transform selectedArrowR;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Color highlightColor;
    [SerializeField] private Color lowlightColor;
    [SerializeField] private Material betAmountUnavailableMaterial;
    [SerializeField] private Text countdownText;
    [SerializeField] private AudioClip scrollClick;
    [SerializeField] private GameObject _greyOutMask;
    ShowAds adController;

    private Material betAmountDefaultMaterial;
    private RectTransform scrollRectRectTransform;

    private Transform[] betAmountButtons;
    private Image[] buttonImages;
    private float scrollRatio;

    private float smoothedScrollRatio;
    private Vector3 defaultPosition;
    private Transform foremostButton;
    private int betAmountsCount;

    public event Action onBetConfirmed;
    public event Action onExitPressed;
    public event Action onBettingAmountPressed;

    private Timer timer;

    /// <summary>
    /// Each timer assigned here calls ConfirmBet when it completes, so the bet is placed
    /// automatically with whatever tier is selected at that moment.
    /// </summary>
    public void SetTimer(Timer timer) {
        this.timer = timer;
        timer.onTimerComplete += ConfirmBet;
    }

    /// <summary>
    /// Defaults to 0, the first tier. Update changes it only to a tier that IsBetIndexAvailable
    /// accepts, so a tier can be foremost without being selected.
    /// </summary>
    private int selectedBetAmountIndex;

    public void OnAmountButtonPressed(GameObject btn) {
        onBettingAmountPressed();
        ConfirmBet();
    }

    public void OnExitButtonPressed() {
        if(timer != null) {
            timer.Abort();
        }
        onExitPressed.SafeInvoke();
    }

    private bool isBetConfirmed;
    public void ConfirmBet() {
        // Guards against a second placement when both a button press and timer completion reach
        // this method.
        if(isBetConfirmed) {
            return;
        }
        if(GoldBettingLogic.TryPlaceBet(selectedBetAmountIndex)) {
            // On success the placed amount is recorded on the ads controller, scrolling stops
            // responding so the selection is fixed, and the grey mask is shown.
            adController.LastAmountBet = GoldBettingLogic.BettingTiers[selectedBetAmountIndex].Amount;
            scrollRect.enabled = false;
            isBetConfirmed = true;
            _greyOutMask.SetActive(true);
            onBetConfirmed.SafeInvoke();
        }
        else {
            Debug.LogWarning("Insuficient gold to place that bet", null);
        }
    }

    void Start() {
        adController = GameObject.FindGameObjectWithTag("AdsManager").GetComponent<ShowAds>();
        _greyOutMask.SetActive(false);
        betAmountDefaultMaterial = betAmountButtonOriginal.GetComponent<Image>().material;
        betAmountsCount = GoldBettingLogic.BettingTiers.Length;
        defaultPosition = betAmountButtonOriginal.localPosition;
        betAmountButtons = new Transform[betAmountsCount];
        buttonImages = new Image[betAmountsCount];
        // Index 0 is skipped here because the template itself becomes button 0 below. Clones take
        // its parent, world position and scale.
        for(int i = 1; i < betAmountsCount; ++i) {
            GoldBettingLogic.BettingTier tier = GoldBettingLogic.BettingTiers[i];
            betAmountButtons[i] = Instantiate(betAmountButtonOriginal);
            betAmountButtons[i].SetParent(betAmountButtonOriginal.parent);
            betAmountButtons[i].position = betAmountButtonOriginal.position;
            betAmountButtons[i].localScale = betAmountButtonOriginal.localScale;
            SetupButton(i, tier.Amount, tier.WinsRequired);
        }
        GoldBettingLogic.BettingTier firstTier = GoldBettingLogic.BettingTiers.ElementAt(0);
        betAmountButtons[0] = betAmountButtonOriginal;
        SetupButton(0, firstTier.Amount, firstTier.WinsRequired);

        scrollRectRectTransform = scrollRect.GetComponent<RectTransform>();
        SetupScroll();
    }

    private void SetupButton(int index, int amount, int winRequired) {
        // A tier past the highest unlocked index shows a padlock and its wins requirement. The
        // material is chosen separately, by IsBetIndexAvailable.
        bool isLocked = index > GoldBettingLogic.GetHighestUnlockedBetIndex();
        betAmountButtons[index].Find("GoldText").GetComponent<Text>().text = amount + "<size=10>G</size>";
        betAmountButtons[index].Find("WinReqText").GetComponent<Text>().text = (isLocked ? winRequired + " wins" : string.Empty);
        betAmountButtons[index].Find("PadLock").gameObject.SetActive(isLocked);
        buttonImages[index] = betAmountButtons[index].GetComponent<Image>();
        buttonImages[index].material = GoldBettingLogic.IsBetIndexAvailable(index) ? betAmountDefaultMaterial : betAmountUnavailableMaterial;
    }

    private void SetupScroll() {
        int affordabilityCap = Mathf.Min(GoldBettingLogic.GetHighestAffordableBetIndex(), GoldBettingLogic.GetHighestUnlockedBetIndex());
        float scrollHeight = scrollRectRectTransform.rect.height;
        // Content height is the viewport height plus one per-tier step for each reachable tier
        // above 0. For a height of 300, 6 tiers and a cap of 2: the step is 50, content is 400
        // tall, its top sits 100 above the viewport's top, and pivot y is 0.75.
        float maxScrollPosition = scrollHeight + (scrollHeight / betAmountsCount) * affordabilityCap;

        scrollRect.content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, -(maxScrollPosition - scrollHeight), maxScrollPosition);
        scrollRect.content.pivot = new Vector2(0.5f, scrollHeight / maxScrollPosition);
    }

    void Update() {

        int affordabilityCap = Mathf.Min(GoldBettingLogic.GetHighestAffordableBetIndex(), GoldBettingLogic.GetHighestUnlockedBetIndex());

        scrollRatio = scrollRect.content.localPosition.y / scrollRectRectTransform.rect.height;

        // Each button's progress is scrollRatio shifted by -0.5, plus one 1/count step per index,
        // clamped to 0..1, so neighbouring tiers sit one step apart on the wheel.
        float spacer = -0.5f;
        float buttonSpacer = 1f / betAmountsCount;

        for(int index = 0; index < betAmountsCount; ++index) {
            float t = Mathf.Clamp01(scrollRatio + spacer);

            // Cosine ease keeps 0, 0.5 and 1 fixed and slows motion near both ends; for example,
            // 0.25 becomes about 0.146.
            t = 1 - (Mathf.Cos(t * Mathf.PI) + 1) / 2;


            betAmountButtons[index].localPosition = new Vector3(defaultPosition.x, Mathf.Lerp(bottomScrollExtent.localPosition.y, topScrollExtent.localPosition.y, t), defaultPosition.z);

            // PingPong peaks at t = 0.5, so the button midway between the extents gets full scale
            // and the highlight color, fading to 0.1 scale and the lowlight color at either end.
            float scaleT = Mathf.PingPong(t, 0.5f) * 2;
            betAmountButtons[index].localScale = Vector3.Lerp(Vector3.one * 0.1f, Vector3.one, scaleT);

            buttonImages[index].color = Color.Lerp(lowlightColor, highlightColor, scaleT);
            spacer += buttonSpacer;
        }

        // The button closest in y to the template's starting position is foremost, and the block
        // below runs only when that button changes.
        Transform[] sortedByDistanceToDefaultPos = betAmountButtons.OrderBy(b => Mathf.Abs(b.localPosition.y - defaultPosition.y)).ToArray();
        if(sortedByDistanceToDefaultPos[0] != foremostButton) {
            foremostButton = sortedByDistanceToDefaultPos[0];
            int newIndex = Array.IndexOf(betAmountButtons, foremostButton);
            if(GoldBettingLogic.IsBetIndexAvailable(newIndex)) {
                selectedBetAmountIndex = newIndex;
            }
            // Each button in turn moves to sibling index 1, pushing earlier ones up. The foremost
            // ends up last and is drawn over the others.
            foreach(Transform t in sortedByDistanceToDefaultPos) {
                t.SetSiblingIndex(1);
            }
            ButtonAudio.AudioSource.PlayOneShot(scrollClick);
        }

        selectedArrowL.position = new Vector3(selectedArrowL.position.x, betAmountButtons[selectedBetAmountIndex].position.y, selectedArrowL.position.z);
        selectedArrowR.position = new Vector3(selectedArrowR.position.x, betAmountButtons[selectedBetAmountIndex].position.y, selectedArrowR.position.z);

        if(timer != null) {
            countdownText.text = timer.TimeRemaining.ToString("n0");
        }
        else {
            countdownText.text = string.Empty;
        }
    }
}
