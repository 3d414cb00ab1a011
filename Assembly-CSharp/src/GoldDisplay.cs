/*
 * Shows the local player's gold by substituting it for "[g]" in the label's starting text,
 * refreshing on each onGoldChanged and unsubscribing when destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GoldDisplay : MonoBehaviour {
    [SerializeField] private Text valueText;
    private string _originalStr;

    void Start() {
        _originalStr = valueText.text;
        UpdateValueText();
        LocalPlayerStats.onGoldChanged += UpdateValueText;
    }

    void OnDestroy() {
        LocalPlayerStats.onGoldChanged -= UpdateValueText;
    }
    
    private void UpdateValueText() {
        valueText.text = _originalStr.Replace("[g]", LocalPlayerStats.Gold.ToString());
    }
}
