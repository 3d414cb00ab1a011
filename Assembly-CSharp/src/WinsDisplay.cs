/*
 * Shows the local player's wins by substituting them for "[w]" in the label's starting text,
 * refreshing on each onWinsChanged and unsubscribing when destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WinsDisplay : MonoBehaviour {
    [SerializeField] private Text valueText;
    private string _originalText;

    void Start() {
        _originalText = valueText.text;
        UpdateValueText();
        LocalPlayerStats.onWinsChanged += UpdateValueText;
    }

    void OnDestroy() {
        LocalPlayerStats.onWinsChanged -= UpdateValueText;
    }

    private void UpdateValueText() {
        valueText.text = _originalText.Replace("[w]", LocalPlayerStats.Wins.ToString());
    }
}
