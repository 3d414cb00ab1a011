/*
 * Plays audio clips at set points of an Animator state's progress. On state entry it finds or adds
 * an AudioSource on the animated object and clears every clip's played flag. Each update then
 * fires any clip whose start fraction has been reached, once per entry.
 */
using UnityEngine;

public class AnimatorStateAudioPlayer : StateMachineBehaviour
{
    [System.Serializable]
    class ScheduledClip
    {
        [SerializeField]
        private AudioClip clip;

        [SerializeField]
        public float normalizedStartTime;

        [HideInInspector]
        public bool playedThisCycle; // resets at the start of each state

        public void Play(AudioSource audioSource)
        {
            audioSource.PlayOneShot(clip);
        }
    }

    [SerializeField]
    private ScheduledClip[] scheduledClips;

    private AudioSource audioSource;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (audioSource == null)
        {
            // Cached after the first entry, so later entries reuse the same source.
            audioSource = animator.gameObject.GetOrAddComponent<AudioSource>();
        }

        foreach (ScheduledClip clip in scheduledClips)
        {
            clip.playedThisCycle = false;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (ScheduledClip clip in scheduledClips)
        {
            // normalizedTime keeps counting past 1 on each loop, and flags are cleared only on
            // entry, so a clip at 0.5 plays once, halfway through the first pass of a looping
            // state, not on every loop.
            if (!clip.playedThisCycle && stateInfo.normalizedTime >= clip.normalizedStartTime)
            {
                clip.Play(audioSource);
                clip.playedThisCycle = true;
            }
        }
    }
}
