/*
 * Holds two audio clips assigned in the editor and has no behaviour.
 */
using UnityEngine;

public class GameSounds : MonoBehaviour 
{
    public AudioClip DongSound;
    public AudioClip ThemeMusic;
}
