/*
 * Animates cards into up to five fixed slots. Each pushed card takes the first free slot, is
 * parented to that slot, rises toward the card camera while shaking, holds, then moves and shakes
 * down into the slot. When that second move ends, a placement sound plays and the optional
 * callback runs, and a coroutine eases the card's tilt back to level. The cardObjects array
 * records which slots are taken, and Clear empties it so later pushes fill from slot zero again.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Hopper : MonoBehaviour
{
    [SerializeField]
    Transform[] slotTransforms;
    [SerializeField]
    Transform cardCameraTransform;
    [SerializeField]
    float startDelay;
    [SerializeField]
    float riseDuration;
    [SerializeField]
    float holdDuration;

    [SerializeField]
    float toHopperDuration = 1;

    [SerializeField]
    GameObject _3DCard;
    [SerializeField]
    Transform _startPosTransform;

    [SerializeField]
    AudioSource audioSource;
    [SerializeField]
    AudioClip placeInHopperAudioClip;

    /// <summary>
    /// A null entry means the slot is free; its index also selects the matching entry in
    /// slotTransforms.
    /// </summary>
    private GameObject[] cardObjects = new GameObject[5];

    [ExposedMethod("Test")]
    public string TestMethod = "Test Hopper";

    /// <summary>
    /// Spawns a card at the start position, puts its animator into a dealt, flipped state and sends
    /// it through PushToHopper.
    /// </summary>
    [ContextMenu("Test")]
    void Test()
    {
        GameObject cardObject = Instantiate(_3DCard, _startPosTransform.position, Quaternion.identity) as GameObject;
        cardObject.transform.parent = transform;

        HandCard card = cardObject.GetComponent<HandCard>();

        card.Initialize(null);
        card.animator.SetBool("IsDealt", true);
        card.animator.SetFloat("CardID", 0);

        card.animator.SetFloat("IsPlayers", 0f);
        card.IsPlayers = true;
        card.animator.SetBool("StartsFlipped", true);
        PushToHopper(card);
    }

    public void PushToHopper(HandCard cardObject, System.Action callback = null)
    {
        int index = -1;
        for (int i = 0; i < cardObjects.Length; i++)
        {
            if (cardObjects[i] == null)
            {
                index = i;
                break;
            }
        }

        cardObject.IsPlayers = false;

        cardObjects[index] = cardObject.gameObject;
        cardObject.transform.parent = slotTransforms[index];

        // The target is 1.5 units from the card along its line to the camera, so a card 10 units
        // away stops 8.5 away.
        Vector3 riseDestination = cardObject.transform.position + (cardCameraTransform.position - cardObject.transform.position).normalized * 1.5f;

        Vector3 cardDestination = slotTransforms[index].position;
        cardObject.transform.DOMove(riseDestination, riseDuration).SetDelay(startDelay).SetEase(Ease.InOutQuad);
        cardObject.transform.DOShakeRotation(riseDuration, 20f, 1, 5f).SetDelay(startDelay).SetEase(Ease.InOutQuad);

        // The second move starts after the start delay, the rise and the hold, e.g. rise 0.5 plus
        // hold 0.25 gives 0.75 beyond startDelay.
        float totalDelay = startDelay + riseDuration + holdDuration;
        cardObject.transform.DOMove(cardDestination, toHopperDuration).SetDelay(totalDelay).SetEase(Ease.InOutQuad);
        cardObject.transform.DOShakeRotation(toHopperDuration, 20f, 1, 5f).SetDelay(totalDelay).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            audioSource.PlayOneShot(placeInHopperAudioClip);
            callback?.Invoke();
        });

        // Starts once both moves have ended, e.g. startDelay 0.2, rise 0.5, hold 0.25 and toHopper
        // 1 give 1.95 seconds.
        StartCoroutine(ResetRot(cardObject.gameObject, totalDelay + toHopperDuration));
    }

    /// <summary>
    /// Lerps the local rotation from its value after the delay to identity over 0.3 seconds,
    /// removing the tilt left by the shake.
    /// </summary>
    IEnumerator ResetRot(GameObject cardObject, float delay)
    {
        yield return new WaitForSeconds(delay);

        float timer = 0;
        Quaternion cardRot = cardObject.transform.localRotation;
        while (timer < 0.3f)
        {
            timer += Time.deltaTime;
            cardObject.transform.localRotation = Quaternion.Lerp(cardRot, Quaternion.identity, timer/0.3f);
            yield return null;
        }
    }

    public void Clear()
    {
        for (int i = 0; i < cardObjects.Length; i++)
        {
            Destroy(cardObjects[i]);
            // Destroy takes effect at the end of the frame, so the slot is cleared right away to
            // free it for the next push.
            cardObjects[i] = null;
        }
    }
}
