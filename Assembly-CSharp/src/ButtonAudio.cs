/*
 * Plays optional clips when a UI element is pressed and released, through one AudioSource shared
 * by all instances.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAudio : UIBehaviour, IPointerUpHandler, IPointerDownHandler
{
    [SerializeField]
    private AudioClip onDownClip;

    [SerializeField]
    private AudioClip onUpClip;

    private static AudioSource _audioSource;

    /// <summary>
    /// Created on a new GameObject on first use, and created again if Unity has destroyed it,
    /// because the null check uses Unity's object equality.
    /// </summary>
    public static AudioSource AudioSource
    {
        get
        {
            if (_audioSource == null)
            {
                _audioSource = new GameObject("ButtonAudioSource").AddComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (onDownClip != null)
        {
            AudioSource.PlayOneShot(onDownClip);
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        // Skipped when the pointer moved during this event, so a drag that ends on the button
        // plays no release sound.
        if (onUpClip != null && !eventData.IsPointerMoving())
        {
            AudioSource.PlayOneShot(onUpClip);
        }
    }
}
