/*
 * Holds a coin's type, value, depth range and probability. Each coin adds itself to the stage in
 * Awake and removes itself when destroyed, skipping removal once the stage is gone.
 */
using UnityEngine;

public class KMCoin : MonoBehaviour
{
    public enum Type
    {
        GOLD,
        RED,
        BLUE,

        ZALLEVIK
    }

    public Type _type;
    public int _value = 1;

    public float _minimalDepth;
    public float _maximalDepth;

    public float _probability = 1.000000f;

    public int spriteDepth
    {
        set
        {
            UISprite sprite = GetComponent<UISprite>();
            sprite.depth = value;
        }
    }

    void Awake()
    {
        KMStage.instance.AddCoin(this);
    }

    void OnDestroy()
    {
        if (KMStage.existingInstance != null)
        {
            KMStage.existingInstance.RemoveCoin(this);
        }
    }
}
