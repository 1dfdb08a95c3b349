/*
 * A powerup that slows or freezes toys. At the basic and first upgrade levels it brakes light and
 * medium toys in every physics step while they are in water. At upgrades two and three it stops
 * every toy when activated and gives their own movement back when deactivated. Activation and
 * deactivation also fade the stage's freeze sprites in and out, and IsAffected decides which toys
 * each level touches.
 */
using UnityEngine;

public class KMColdWater : KMPowerup
{
    /// <summary>
    /// Upgrades two and three affect every toy type; lower levels affect only LIGHT and MEDIUM
    /// toys, so other types keep moving.
    /// </summary>
    bool IsAffected(KMToy.Type toyType)
    {
        switch (level)
        {
            case Level.UPGRADE2:
            case Level.UPGRADE3:
                return true;
        }
        switch (toyType)
        {
            case KMToy.Type.LIGHT:
            case KMToy.Type.MEDIUM:
                return true;
        }
        return false;
    }
    void FixedUpdate()
    {
        if (level == Level.BASIC || level == Level.UPGRADE1)
        {
            foreach (KMToy toy in KMStage.instance.toys)
            {
                if (IsAffected(toy._type))
                {
                    if (toy.isInsideWater)
                    {
                        // A force opposing ten times the velocity works as strong drag; for
                        // example, a toy moving at (2, 0) is pushed by (-20, 0).
                        toy.GetComponent<Rigidbody2D>().AddForce(Vector2.zero - 10* toy.GetComponent<Rigidbody2D>().velocity);
                    }
                }
            }
        }
        else
        {
            // in upgrades 2 and 3 freeze for some time
        }
    }

    public override void ActivatePowerup()
    {
        base.ActivatePowerup();
        KMSoundFXPlayer.instance.PlayColdWaterSound();
        foreach (UIWidget sprite in KMStage.instance._freezeSprites)
        {
            // Fades each freeze sprite to half opacity over one second; DeactivatePowerup fades
            // them back to zero.
            TweenAlpha.Begin(sprite.gameObject, 1, 0.5f);
        }

        if (level == Level.UPGRADE2 || level == Level.UPGRADE3)
        {
            foreach (KMToy toy in KMStage.instance.toys)
            {
                if (IsAffected(toy._type))
                {
                    // Zeroing the velocity and clearing hasOwnMove holds the toy still until
                    // DeactivatePowerup sets hasOwnMove back. The sprite animation is paused too,
                    // so the toy also looks frozen.
                    toy.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    toy.hasOwnMove = false;
                    UISpriteAnimation animation = toy._visualTransform.GetComponent<UISpriteAnimation>();
                    if (animation != null)
                    {
                        animation.enabled = false;
                    }
                }
            }
        }
    }

    public override void DeactivatePowerup()
    {
        foreach (UIWidget sprite in KMStage.instance._freezeSprites)
        {
            TweenAlpha.Begin(sprite.gameObject, 1, 0);
        }

        if (level == Level.UPGRADE2 || level == Level.UPGRADE3)
        {
            foreach (KMToy toy in KMStage.instance.toys)
            {
                if (IsAffected(toy._type))
                {
                    toy.hasOwnMove = true;
                    UISpriteAnimation animation = toy._visualTransform.GetComponent<UISpriteAnimation>();
                    if (animation != null)
                    {
                        animation.enabled = true;
                    }
                }
            }
        }
    }
}
