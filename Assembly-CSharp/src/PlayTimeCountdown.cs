/*
 * Shows a turn's remaining time as a radial fill and whole-second text whose color shifts from
 * green toward red, and turns a disabler object on while a turn runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayTimeCountdown : MonoBehaviour {

    [SerializeField] private GameObject _disabler;
    [SerializeField] private Image _fill;
    [SerializeField] private Text _text;

    private readonly Color Green = new Color(0, 1f, 0);
    private readonly Color DarkRed = new Color(0.6f, 0, 0);
    private readonly Color BrightRed = new Color(1, 0, 0);

    public void OnTurnStarting() {
        _disabler.SetActive(true);
    }

    public void UpdatePlayTimeLeft(float elapsed, float total) {
        // This is the remaining fraction. With 12 of 20 elapsed it is 0.4: a 40% fill, the text
        // "8", and a color 60% of the way from bright red to green.
        float thisFrame = 1f - (elapsed / total);
        _fill.fillAmount = thisFrame;
        _text.text = ((int) (total - elapsed)).ToString("0");

        // Below a quarter, the text pulses between bright and dark red.
        if(thisFrame < 0.25f) {
            _text.color = Color.Lerp(BrightRed, DarkRed, Mathf.Abs(Mathf.Sin((0.25f - thisFrame) * 60)));
        } else if(thisFrame < 0.5f) {
            _text.color = Color.Lerp(BrightRed, Green, (thisFrame - 0.25f) / 0.25f);
        } else {
            _text.color = Green;
        }
    }

    public void OnTurnEnded() {
        _disabler.SetActive(false);
    }

    public void Initialize() {
        _disabler.SetActive(false);
    }
}
