/*
 * Pushes the parent Rigidbody2D with this thruster's force each physics step, and drives its
 * particle emission and looping sound from normalizedActivation. The parent Rocket and Rigidbody2D
 * are looked up when first used and then cached. Disabling stops the sound and sets emission to
 * zero.
 */
using UnityEngine;

namespace FenvaLix
{
public class Thruster : MonoBehaviour
{
    private Rocket _rocket;

    public Rocket rocket
    {
        get
        {
            // cache
            if (!_rocket)
            {
                _rocket = GetComponentInParent<Rocket>();
            }

            return _rocket;
        }
    }

    private Rigidbody2D _rb2d;

    public Rigidbody2D rb2d
    {
        get
        {
            // cache
            if (!_rb2d)
            {
                _rb2d = GetComponentInParent<Rigidbody2D>();
            }

            return _rb2d;
        }
    }

    public ParticleSystem particles;
    public SoundDefinition thrustSound;
    private SoundInstance thrustSoundInstance;
    public float normalizedActivation;
    public float maxAngle = 4;
    public float idleForce = 10;
    public float force = 10;

    private float startRate;
    public bool left;

    private void Awake()
    {
        // Read once, before UpdateParticles overwrites the rate, so startRate stays the emission
        // rate at full activation.
        startRate = particles.emission.rate.constantMax;
    }

    private void OnEnable()
    {
        thrustSoundInstance = thrustSound.PlayFollowing(gameObject, 0f, 1f);
    }

    private void OnDisable()
    {
        if (thrustSoundInstance)
        {
            thrustSoundInstance.StopAndDestroy();
        }

        // isActiveAndEnabled is already false here, so this sets the emission rate to zero.
        UpdateParticles();
    }

    void FixedUpdate()
    {
        UpdateParticles();

        Debug.DrawRay(transform.position, transform.up * normalizedActivation, Color.yellow);
        var thrust = (Vector2)(transform.up * normalizedActivation);
        thrust *= rocket.started ? force : idleForce;
        // DeltaAngle maps the body's rotation into -180..180, so 370 becomes 10.
        var rotation = Mathf.DeltaAngle(0, rb2d.rotation);
        // Fades thrust out as the body tilts toward this side: with maxAngle 4 and left false, a
        // rotation of 0 or below gives factor 1, 2 gives 0.5, and 4 or more gives 0; left mirrors
        // this for negative angles.
        thrust *= Mathf.InverseLerp(maxAngle * (left ? -1 : 1), 0, rotation);

        rb2d.AddForceAtPosition(thrust, transform.position);
    }

    private void UpdateParticles()
    {

        var emission = particles.emission;
        emission.rate = new ParticleSystem.MinMaxCurve(isActiveAndEnabled ? Mathf.Lerp(0, startRate, normalizedActivation) : 0);

        if (thrustSoundInstance)
        {
            thrustSoundInstance.normalizedVolume = isActiveAndEnabled ? normalizedActivation : 0;
        }
    }
}
}
