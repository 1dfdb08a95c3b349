/*
 * Hot water powerup that, while active, pushes affected toys upward whenever they are below the
 * water surface. It also shows a shared pool of bubbles that are visible only while well under the
 * surface. PrepareResources must run before any ActivatePowerup, because activation indexes the
 * first _bubblesToUse entries of the static pools that PrepareResources fills. Activation
 * snapshots the affected toys once, and the stage's remove-toy event prunes that list.
 * DeactivatePowerup clears the list, stops the bubble coroutine and hides every pooled bubble.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KMHotWater : KMPowerup
{
    public GameObject _hotBubblePF;
    /// <summary>
    /// Number of bubbles created per PrepareResources call, and also the number activated and
    /// checked each pass; every loop over it stops with !=, so it must not be negative.
    /// </summary>
    public int _bubblesToUse = 100;

    /// <summary>
    /// Toys captured at activation; FixedUpdate lifts only these, so toys added to the stage later
    /// are not affected.
    /// </summary>
    private List<KMToy> affectedToys = new List<KMToy>();
    /// <summary>
    /// Bubble pools are static, so every instance shares the bubbles built by PrepareResources on
    /// the prefabs; each call drops the bubbles a scene load destroyed and appends another
    /// _bubblesToUse entries.
    /// </summary>
    private static List<GameObject> _hotBubbleGOs = new List<GameObject>();
    /// <summary>
    /// Parallel to _hotBubbleGOs: entry i is the UITexture found under bubble i, which the
    /// coroutine fades in and out.
    /// </summary>
    private static List<UITexture> _hotBubbleSprites = new List<UITexture>();

    private void Awake()
    {
        // Subscribed in Awake so a toy removed from the stage mid-effect is dropped before
        // FixedUpdate uses it again; OnDestroy undoes this.
        KMStage.instance.event_KMStage_RemoveToy += new KMStage.KMStage_RemoveToy(handler_KMStage_RemoveToy);
    }

    private void OnDestroy()
    {
        // Unsubscribes only when existingInstance is set, so teardown with no stage skips it.
        if (KMStage.existingInstance)
        {
            KMStage.existingInstance.event_KMStage_RemoveToy -= new KMStage.KMStage_RemoveToy(handler_KMStage_RemoveToy);
        }
    }

    private void handler_KMStage_RemoveToy(KMToy toy)
    {
        if (affectedToys.Contains(toy))
        {
            affectedToys.Remove(toy);
        }
    }

    /// <summary>
    /// BASIC and UPGRADE1 affect MEDIUM toys, and UPGRADE2 and UPGRADE3 add HEAVY. UPGRADE4,
    /// UPGRADE5 and any other level fall through to false, so nothing is lifted.
    /// </summary>
    private bool IsAffected(KMToy.Type toyType)
    {
        switch (level)
        {
            case KMPowerup.Level.BASIC:
            case KMPowerup.Level.UPGRADE1:
                return (toyType == KMToy.Type.MEDIUM);
            case KMPowerup.Level.UPGRADE2:
            case KMPowerup.Level.UPGRADE3:
                return (toyType == KMToy.Type.HEAVY || toyType == KMToy.Type.MEDIUM);
        }
        return false;
    }

    public override void ActivatePowerup()
    {
        base.ActivatePowerup();

        KMSoundFXPlayer.instance.PlayHotWaterSound();

        // catch toys
        foreach (KMToy toy in KMStage.instance.toys)
        {
            if (IsAffected(toy._type))
            {
                affectedToys.Add(toy);
            }
        }

        // Each pooled bubble starts fully transparent, and the coroutine raises alpha only for
        // bubbles far enough under the surface. Indexing from 0 uses the oldest surviving entries
        // of the shared pool.
        for (int idx = 0; idx != _bubblesToUse; idx++)
        {
            _hotBubbleSprites[idx].alpha = 0.0f;
            _hotBubbleGOs[idx].SetActive(true);
        }
        // Started by name on this instance, so StopAllCoroutines in DeactivatePowerup ends it.
        StartCoroutine("CheckBubblesPosition");
    }

    public override void DeactivatePowerup()
    {
        base.DeactivatePowerup();

        affectedToys.Clear();

        StopAllCoroutines();
        DisableBubbles();
    }

    /// <summary>
    /// Hides every pooled bubble, including any beyond this instance's _bubblesToUse.
    /// </summary>
    private void DisableBubbles()
    {
        foreach (GameObject go in _hotBubbleGOs)
        {
            go.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        foreach (KMToy toy in affectedToys)
        {
            // The push applies only while the toy's y is below the surface, so it stops once the
            // toy rises above it.
            if (toy.transform.position.y < KMWater.instance.WaterSurface())
            {
                toy.rigidbody2D.AddForce(10f * Vector2.up);
            }
        }
    }

    public override void PrepareResources()
    {
        // Pooled objects destroyed by a scene load compare equal to null under Unity's overloaded
        // ==, so these calls drop them before new bubbles are appended.
        _hotBubbleGOs.RemoveAll(bubble => bubble == null);
        _hotBubbleSprites.RemoveAll(sprite => sprite == null);
        GameObject OriginalContainer = KMStage.instance._leftHotWaterTransform.parent.gameObject;
        for (int iterator = 0; iterator != _bubblesToUse; iterator++)
        {
            GameObject hotBubble = NGUITools.AddChild(OriginalContainer, _hotBubblePF.gameObject);
            // Random x between the left and right hot-water markers, at y 0 in the container's
            // local space.
            hotBubble.transform.localPosition = new Vector3(Random.Range(KMStage.instance._leftHotWaterTransform.localPosition.x, KMStage.instance._rightHotWaterTransform.localPosition.x), 0f);
            hotBubble.transform.localScale = Random.Range(0.5f, 1.0f) * Vector3.one;

            // sync tween    
            TweenPosition[] tweenComponents = hotBubble.GetComponentsInChildren<TweenPosition>();
            foreach (TweenPosition comp in tweenComponents)
            {
                // A random phase and a duration scaled by 0.8 to 1.2 keep the bubbles from moving
                // in lockstep.
                comp.tweenFactor = Random.Range(0f, 1f);
                comp.duration = Random.Range(0.8f, 1.2f) * comp.duration;
            }

            // invisible
            UITexture texture = hotBubble.GetComponentInChildren<UITexture>();
            _hotBubbleSprites.Add(texture);
            // Created inactive; ActivatePowerup enables them.
            hotBubble.SetActive(false);
            _hotBubbleGOs.Add(hotBubble);
        }
    }

    private IEnumerator CheckBubblesPosition()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            int index = 0;
            while (index != _bubblesToUse)
            {
                // A bubble shows at alpha 0.6 only when its texture is more than 2 units below the
                // surface. For example, with the surface at 5, a bubble at y 2.9 shows and one at
                // y 3.1 hides.
                bool isInsideWater = _hotBubbleSprites[index].transform.position.y < KMWater.instance.WaterSurface() - 2f;
                if (isInsideWater)
                {
                    _hotBubbleSprites[index].alpha = 0.6f;
                }
                else
                {
                    _hotBubbleSprites[index].alpha = 0f;
                }
                index++;
            }

            // Rechecks about ten times a second rather than every frame.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
