/*
 * Turns held input into alternating hitscan shots from two barrels, each with its own muzzle
 * flash, audio source, impact effect and bullet trail. UpdateInput gates each shot on
 * DelayBetweenShots and the remaining ShotsInMagazine, and toggles _altFiresNext so that
 * consecutive shots switch between the primary and alt barrel. FireGun and FireGunAlt spend a
 * round, apply recoil to the owner's rigidbody, raycast up to 100 units and record trail
 * endpoints. Update animates those trails over 0.05 seconds, and once both trails are disabled and
 * the magazine is empty it removes the powerup.
 */
using UnityEngine;

public class MachineGunPowerup : Powerup
{
    [Header("Machine Gun Settings")] public int ShotsInMagazine;
    public LayerMask ShootableLayers;
    public float DelayBetweenShots;
    public float BulletForce;
    public float UpwardPopForce;
    public float KickbackForce;
    public Transform FireFromPoint;
    public Transform FireFromPointAlt;

    [Header("Effects")] public ParticleSystem MuzzleFlash;
    public ParticleSystem MuzzleFlashAlt;
    public ParticleSystem ImpactEffect;
    public ParticleSystem ImpactEffectAlt;
    public LineRenderer BulletLine;
    public LineRenderer BulletLineAlt;

    private Transform _impactEffectTransform;
    private Vector3 _lineStartPoint;
    private Vector3 _lineEndPoint;
    private float _bulletRenderTime;

    private Transform _impactEffectTransformAlt;
    private Vector3 _lineStartPointAlt;
    private Vector3 _lineEndPointAlt;
    private float _bulletRenderTimeAlt;

    private float _lastShotTime;
    private bool _altFiresNext;

    [Header("Audio")] public AudioSource GunshotAudio;
    public AudioSource GunshotAudioAlt;
    public AudioClip[] GunshotClip;

    public override void Init(Transform owner)
    {
        base.Init(owner);
        // Init must run before any shot, since the impact effect transforms cached here are moved
        // on every hit.
        PowerupAi = new ForwardTargetingAi(.95f);
        _impactEffectTransform = ImpactEffect.transform;
        _impactEffectTransformAlt = ImpactEffectAlt.transform;
    }

    public override void UpdateInput(bool state)
    {
        if (IsBeingRemoved) { return; }

        if (state)
        {
            // The comparison is strict: with DelayBetweenShots at 0.1 and a shot at time 2.0, the
            // next shot fires only once Time.time exceeds 2.1. An empty magazine blocks firing,
            // but removal is left to Update.
            if (_lastShotTime + DelayBetweenShots < Time.time && ShotsInMagazine > 0)
            {
                _lastShotTime = Time.time;

                // The flag starts false, so the first shot uses the primary barrel and the second
                // the alt barrel, and they alternate from then on.
                if (_altFiresNext)
                {
                    PlayAudioSource(GunshotAudioAlt);
                    PlayGunEffects(MuzzleFlashAlt);
                    FireGunAlt();
                    _altFiresNext = false;
                }
                else
                {
                    PlayAudioSource(GunshotAudio);
                    PlayGunEffects(MuzzleFlash);
                    FireGun();
                    _altFiresNext = true;
                }
            }
        }
    }

    private void PlayGunEffects(ParticleSystem muzzleFlash)
    {
        // Emits nine particles in total, as three bursts of three.
        for (int i = 0; i < 3; i++)
        {
            muzzleFlash.Emit(3);
        }
    }

    private void Update()
    {
        // Bullet trail renderer
        if (_bulletRenderTime < .05f)
        {
            _bulletRenderTime += Time.deltaTime;

            // p1 and p2 sit at 30% and 70% along the shot. As alpha goes from 0 to 1, the drawn
            // segment slides from start..70% to 30%..end, so the trail travels down the line.
            var p1 = Vector3.Lerp(_lineStartPoint, _lineEndPoint, .3f);
            var p2 = Vector3.Lerp(_lineStartPoint, _lineEndPoint, .7f);

            BulletLine.widthMultiplier = .5f - _bulletRenderTime;

            // alpha is the fraction of the 0.05 s animation that has elapsed. For example, 0.025 s
            // gives 0.5, which puts the two ends at 35% and 65% of the shot.
            float alpha = _bulletRenderTime / .05f;
            BulletLine.SetPosition(0, Vector3.Lerp(_lineStartPoint, p2, alpha));
            BulletLine.SetPosition(1, Vector3.Lerp(p1, _lineEndPoint, alpha));

            // The trail is disabled once its time passes 0.05, and the removal check below reads
            // that flag.
            if (_bulletRenderTime > .05f) { BulletLine.enabled = false; }
        }

        // Alt bullet trail renderer
        if (_bulletRenderTimeAlt < .05f)
        {
            _bulletRenderTimeAlt += Time.deltaTime;

            var p1 = Vector3.Lerp(_lineStartPointAlt, _lineEndPointAlt, .3f);
            var p2 = Vector3.Lerp(_lineStartPointAlt, _lineEndPointAlt, .7f);

            BulletLineAlt.widthMultiplier = .5f - _bulletRenderTimeAlt;

            float alpha = _bulletRenderTimeAlt / .05f;
            BulletLineAlt.SetPosition(0, Vector3.Lerp(_lineStartPointAlt, p2, alpha));
            BulletLineAlt.SetPosition(1, Vector3.Lerp(p1, _lineEndPointAlt, alpha));

            if (_bulletRenderTimeAlt > .05f) { BulletLineAlt.enabled = false; }
        }

        // Removal waits for both trails to finish, so the final shot's trail still plays out.
        if (BulletLineAlt.enabled == false && BulletLine.enabled == false && ShotsInMagazine <= 0)
        {
            Remove();
        }
    }

    private void FireGun()
    {
        // The round is spent before the raycast, so a miss also uses ammunition.
        ShotsInMagazine--;
        Ray bulletRay = new Ray(FireFromPoint.position, FireFromPoint.forward);

        _bulletRenderTime = 0;
        BulletLine.enabled = true;

        _lineStartPoint = FireFromPoint.position;

        // Recoil is an impulse opposite the barrel direction, applied at the muzzle, so a barrel
        // off the car's centre also twists the car.
        ParentRigidbody.AddForceAtPosition(-FireFromPoint.forward * KickbackForce, _lineStartPoint, ForceMode.Impulse);

        // Only ShootableLayers within 100 units are hit. On a miss the trail is drawn to the full
        // 100-unit end point instead.
        if (Physics.Raycast(bulletRay, out var hitInfo, 100f, ShootableLayers))
        {
            _lineEndPoint = hitInfo.point;
            _impactEffectTransform.position = hitInfo.point;
            // The impact effect faces along the surface normal, so its particles spray out of the
            // surface that was hit.
            _impactEffectTransform.rotation = Quaternion.LookRotation(hitInfo.normal);

            ImpactEffect.Emit(8);

            InteractWithObject(bulletRay, hitInfo);
        }
        else
        {
            _lineEndPoint = FireFromPoint.position + FireFromPoint.forward * 100f;
        }
    }

    private void FireGunAlt()
    {
        // This mirrors FireGun but uses the alt barrel's trail, impact effect and fire point. Both
        // barrels share ShotsInMagazine and KickbackForce.
        ShotsInMagazine--;
        Ray bulletRay = new Ray(FireFromPointAlt.position, FireFromPointAlt.forward);

        _bulletRenderTimeAlt = 0;
        BulletLineAlt.enabled = true;

        _lineStartPointAlt = FireFromPointAlt.position;

        ParentRigidbody.AddForceAtPosition(-FireFromPointAlt.forward * KickbackForce, _lineStartPointAlt, ForceMode.Impulse);

        if (Physics.Raycast(bulletRay, out var hitInfo, 100f, ShootableLayers))
        {
            _lineEndPointAlt = hitInfo.point;
            _impactEffectTransformAlt.position = hitInfo.point;
            _impactEffectTransformAlt.rotation = Quaternion.LookRotation(hitInfo.normal);

            ImpactEffectAlt.Emit(8);

            InteractWithObject(bulletRay, hitInfo);
        }
        else
        {
            _lineEndPointAlt = FireFromPointAlt.position + FireFromPointAlt.forward * 100f;
        }
    }

    private void InteractWithObject(Ray bulletRay, RaycastHit hitInfo)
    {
        // Hits on colliders without a rigidbody get only the visual impact and no force.
        if (hitInfo.rigidbody == null) { return; }

        // An IObjectInteraction component on the hit rigidbody decides how the shot is applied and
        // receives the force values and the shooter. Otherwise a plain impulse is applied.
        IObjectInteraction script = hitInfo.rigidbody.GetComponent<IObjectInteraction>();

        if (script != null)
        {
            script.Shot(
                hitInfo.rigidbody,
                bulletRay.direction,
                hitInfo.point,
                BulletForce,
                UpwardPopForce,
                OwningPlayer);
        }
        else
        {
            // The impulse adds the bullet direction scaled by BulletForce to a straight-up
            // UpwardPopForce. It is applied at the hit point, so hits off the centre also add
            // spin.
            hitInfo.rigidbody.AddForceAtPosition(
                (bulletRay.direction * BulletForce) + (Vector3.up * UpwardPopForce),
                hitInfo.point,
                ForceMode.Impulse);
        }
    }

    private void PlayAudioSource(AudioSource gunShot)
    {
        // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
        // chosen. GunshotClip must hold at least one clip.
        var i = Random.Range(0, GunshotClip.Length);
        gunShot.clip = GunshotClip[i];
        gunShot.Play();
    }
}
