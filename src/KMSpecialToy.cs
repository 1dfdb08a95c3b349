/*
 * Makes a toy whose look is a random entry from the player's image challenge list. Awake picks
 * MEDIUM or HEAVY at random with a matching depth and adds a child sprite from the prefab's atlas
 * with the chosen name. It then removes every hooked-point child whose name differs. FixedUpdate
 * sinks the toy above water and, while it moves on its own, pushes it toward its depth with a slow
 * sine bob.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMSpecialToy : KMToy
{
    private UIAtlas _atlas;
    public UISprite _sprite;
    public UISprite _hookedSprite;
    public int _reward;
    private string _toyID;

    public UIAtlas atlas
    {
        get
        {
            return _atlas;
        }
    }

    public string specialToyID
    {
        get
        {
            return _toyID;
        }
    }

    public UISprite sprite
    {
        get
        {
            return _sprite;
        }
    }

    void Awake()
    {
        _cachedTransform = transform;
        _cachedRigidbody2D= rigidbody2D;
        _cachedCollider2D = collider2D;

        // Integer Random.Range excludes the upper bound, so 0 and 1 split evenly between MEDIUM
        // and HEAVY.
        if (Random.Range(0, 2) == 0)
        {
            _type = Type.MEDIUM;
        }
        else
        {
            _type = Type.HEAVY;
        }
        _depth = CalculateDepth(_type);
        _atlas = _sprite.atlas;
        BetterList<string> specialToys = KMPlayer.instance.imageChallenge.availableToys();
        int index = Random.Range(0, specialToys.size);
        GameObject newGameObject = new GameObject("selected " + specialToys[index]);
        newGameObject.transform.parent = transform;
        newGameObject.layer = gameObject.layer;

        UISprite newSprite = newGameObject.AddComponent<UISprite>();
        _toyID = specialToys[index];
        newSprite.spriteName = specialToys[index];
        newSprite.atlas = _atlas;
        newSprite.MakePixelPerfect();

        List<GameObject> toDestroy = new List<GameObject>();
        // Only hooked-point children named like the chosen sprite are kept, so the hooked look
        // matches the swimming one.
        for (int i = 0; i != _hookedPoint.childCount; i++)
        {
            if (_hookedPoint.GetChild(i).name != newSprite.spriteName)
            {
                toDestroy.Add(_hookedPoint.GetChild(i).gameObject);
            }
        }
        foreach (GameObject toyObject in toDestroy)
        {
            Destroy(toyObject);
        }
    }

    void FixedUpdate()
    {
        if (transform.position.y > KMWater.instance.WaterSurface())
        {
            _cachedRigidbody2D.AddForce(100f * Vector3.down);
        }
        else
        {
            if (hasOwnMove)
            {
                float deltaY = _depth - _cachedTransform.position.y;
                deltaY = Mathf.Clamp(deltaY, -5, 5);
                // The sine term adds a force between -1 and 1 over a 2π-second cycle on top of the
                // clamped depth correction.
                _cachedRigidbody2D.AddForce(deltaY * Vector2.up + Mathf.Sin(Time.fixedTime) * Vector2.up);
            }
        }
    }

    void OnDestroy()
    {
        if (KMStage.existingInstance != null)
        {
            KMStage.existingInstance.RemoveToy(this);
        }
    }
}
