/*
 * Plays a cowboy character's gun, death and fall sounds through one shared AudioSource, and on
 * each shot spawns a muzzle particle effect parented to the gun tip.
 */
using UnityEngine;

public class CowboyAnimator : MonoBehaviour
{
	public Transform GunTipSocket;
	public Transform HeadImpactSocket;
	public Transform HeadHatSocket;

	public AudioClip ShootSound;
	public AudioClip GunDrawSound;
	public AudioClip DeathSound;
	public AudioClip BodyHitFloorSound;

	public ParticleSystem GunFireParticlePrefab;
	public ParticleSystem ImpactParticlePrefab;

	public AudioSource Source;

	private void OnGunFired()
	{
		ParticleSystem gunfire = gameObject.SpawnAsChild( GunFireParticlePrefab, GunTipSocket.position, GunTipSocket.rotation);
		gunfire.ParentTo( GunTipSocket, false );

        // The shot sound replaces whatever clip is playing; the other handlers use PlayOneShot and
        // layer over it.
        Source.Stop();
        Source.clip = ShootSound;
		Source.Play();
    }

	private void OnGunDrew()
	{
        Source.PlayOneShot(GunDrawSound);
	}

	private void OnDeath()
    {
        Source.PlayOneShot(DeathSound);
    }

    private void OnBodyHitFloor()
    {
        Source.PlayOneShot(BodyHitFloorSound);
    }
}
