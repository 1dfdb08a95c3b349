/*
 * Magnet powerup that, every physics step, pulls each stage toy below the water surface toward the
 * hook. Activation and deactivation fade the hook's magnet animation in and out over half a
 * second. OnDestroy removes any running alpha tween and hides that sprite.
 */
using UnityEngine;

public class KMMagnet : KMPowerup
{
    private KMHook _cachedHook;

    private void Awake()
    {
        _cachedHook = FindObjectOfType<KMHook>();
    }

    private void FixedUpdate()
    {
        foreach (KMToy toy in KMStage.instance.toys)
        {
            if (toy.transform.position.y < KMWater.instance.WaterSurface())
            {
                Vector3 distanceVector = _cachedHook.transform.position - toy.transform.position;
                // The normalized direction divided by the magnitude gives a strength of
                // 100/distance, so a toy 2 units away gets 50 and one 10 units away gets 10.
                toy.rigidbody2D.AddForce(100f * distanceVector.normalized / distanceVector.magnitude);
            }
        }
    }

    public override void ActivatePowerup()
    {
        base.ActivatePowerup();
        KMSoundFXPlayer.instance.PlayMagnetSound();
        TweenAlpha.Begin(_cachedHook._magnetAnimation.gameObject, 0.5f, 1.0f);
    }

    public override void DeactivatePowerup()
    {
        base.DeactivatePowerup();
        TweenAlpha.Begin(_cachedHook._magnetAnimation.gameObject, 0.5f, 0f);
    }

    private void OnDestroy()
    {
        // Removing the tween stops it from changing alpha again after the sprite is forced to 0.
        TweenAlpha tweenAlpha = _cachedHook._magnetAnimation.GetComponent<TweenAlpha>();
        if (tweenAlpha != null)
        {
            Destroy(tweenAlpha);
        }
        _cachedHook._magnetAnimation.GetComponent<UISprite>().alpha = 0;
    }
}
