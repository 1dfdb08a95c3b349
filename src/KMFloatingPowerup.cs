/*
 * Shows the sprite of an assigned powerup prefab. The setter copies the sprite name from the first
 * prefab sprite that shares this object's atlas.
 */
using UnityEngine;

public class KMFloatingPowerup : MonoBehaviour
{
    private KMPowerup _powerupPF;
    private UISprite _powerupSprite;

    void Awake()
    {
        _powerupSprite = GetComponent<UISprite>();
    }

    public KMPowerup powerupPF
    {
        get
        {
            return _powerupPF;
        }
        set
        {
            _powerupPF = value;
            UISprite[] powerupSprites = _powerupPF.GetComponents<UISprite>();
            foreach (UISprite sprite in powerupSprites)
            {
                // If no prefab sprite shares the atlas, the current sprite name stays unchanged.
                if (sprite.atlas == _powerupSprite.atlas)
                {
                    _powerupSprite.spriteName = sprite.spriteName;
                    break;
                }
            }
        }
    }
}
