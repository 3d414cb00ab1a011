/*
 * Restores the saved volume at Start, defaulting to full, and each click flips it and saves it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggles the audio volume between muted and full and persists it to PlayerPrefs
/// </summary>
public class MuteButton : MonoBehaviour {

    private const string AUDIO_VOLUME_KEY = "AUDIO_VOLUME";

    [SerializeField] private GameObject _unmutedImage;
    [SerializeField] private GameObject _mutedImage;

    public void OnMuteClicked() {
        // Any nonzero volume goes to 0 and 0 goes to 1. Only an exact 0 or 1 activates one of the
        // two images.
        AudioListener.volume = AudioListener.volume == 0 ? 1 : 0;
        PlayerPrefs.SetFloat(AUDIO_VOLUME_KEY, AudioListener.volume);
        _unmutedImage.SetActive(AudioListener.volume == 1);
        _mutedImage.SetActive(AudioListener.volume == 0);
    }

    void Start () {
        AudioListener.volume = PlayerPrefs.GetFloat(AUDIO_VOLUME_KEY, 1);
        _unmutedImage.SetActive(AudioListener.volume == 1);
        _mutedImage.SetActive(AudioListener.volume == 0);
    }
	
}
