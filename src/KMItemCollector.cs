/*
 * Handles everything the hook touches through its trigger. Toys are attached to the hook up to the
 * session's capacity, coins and floating powerups are consumed, and mines drop all carried toys.
 * Each kind of pickup is reported through its own event so missions, gameplay and scoring can
 * react. Carried toys stay in _caughtToys until FreeToys drops them, or until CollectToys throws
 * them or removes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMItemCollector : MonoBehaviour
{
    public UnityEngine.Transform _toysPosition;

    public delegate void KMItemCollector_MineTouched(KMMine mine);
    public event KMItemCollector_MineTouched event_KMItemCollector_MineTouched;

    public delegate void KMHook_ToyCaught(KMToy toy);
    public event KMHook_ToyCaught event_KMHook_ToyCaught;

    public delegate void KMItemCollector_ToyFreed(KMCollectedToy collectedToy);
    public event KMItemCollector_ToyFreed event_KMItemCollector_ToyFreed;

    public delegate void KMHook_CoinCaught(KMCoin coin);
    public event KMHook_CoinCaught event_KMHook_CoinCaught;

    public delegate void KMHook_PowerupCaught(KMFloatingPowerup floatingPowerup);
    public event KMHook_PowerupCaught event_KMHook_PowerupCaught;

    public delegate void KMHook_reachedCapacityLimit();
    public event KMHook_reachedCapacityLimit event_KMHook_reachedCapacityLimit;

    /// <summary>
    /// Objects parented under _toysPosition, one for each caught toy; the original toy objects are
    /// destroyed when caught.
    /// </summary>
    private List<GameObject> _caughtToys = new List<GameObject>();

    public KMPointsIndicator _pointsIndicator;

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        // Toys are taken whenever the hook is ascending or resting on the bottom; in any other
        // state they are taken only while below maxToysCapacity. Coins, powerups and mines further
        // down are handled whatever this test gives.
        if (KMImportantObjects.instance.hook.moveDirection == KMHook.MoveDirection.Ascend || KMImportantObjects.instance.hook.moveDirection == KMHook.MoveDirection.WaitingOnTheBottom
            || _caughtToys.Count < KMPlayer.instance.gameSession.maxToysCapacity)
        {
            KMToy toy = _collider.GetComponent<KMToy>();
            if (toy != null)
            {
                // Disabling the collider keeps the same toy from triggering another catch.
                _collider.enabled = false;
                Transform collectedToy = toy._hookedPoint;

                int currentDepth = _toysPosition.GetComponent<UIWidget>().depth;
                collectedToy.parent = _toysPosition;
                collectedToy.localPosition = Vector3.zero;
                // The tilt of each new toy grows with the number already carried, up to 10. With 3
                // toys carried, the x component is a whole number from -3 to 2; the first toy
                // hangs straight because Range(0, 0) gives 0.
                int maxMissingDegree = Mathf.Min(10, _caughtToys.Count);
                collectedToy.up = new Vector3(Random.Range(-maxMissingDegree, maxMissingDegree), 20, 0);
                collectedToy.gameObject.SetActive(true);
                collectedToy.gameObject.AddComponent<KMHookedObject>();
                toy._hookedPoint = null;
                KMCollectedToy kmCollectedToy = collectedToy.gameObject.AddComponent<KMCollectedToy>();
                // Points are fixed at the moment of the catch; for example, a 10-point toy caught
                // during double-or-nothing is worth 20.
                kmCollectedToy._points = toy._points * KMPlayer.instance.gameSession.toyPointsMultiplier;
                // Destroy takes effect at the end of the frame, so the toy can still be read by
                // the ToyCaught handlers below.
                Destroy(toy.gameObject);
                UISprite spriteOnCollectedToy = collectedToy.GetComponentInChildren<UISprite>();
                // The carried sprite takes the depth of the collector's widget, so it draws at the
                // hook's layer.
                spriteOnCollectedToy.depth = currentDepth;

                KMSoundFXPlayer.instance.PlayToyPickedSound();

                if (event_KMHook_ToyCaught != null)
                {
                    event_KMHook_ToyCaught(toy);
                }

                _caughtToys.Add(collectedToy.gameObject);
            }
            // Fires only on the catch that brings the count to exactly the capacity while the hook
            // is descending.
            if (KMImportantObjects.instance.hook.moveDirection == KMHook.MoveDirection.Descend
                && _caughtToys.Count == KMPlayer.instance.gameSession.maxToysCapacity)
            {
                if (event_KMHook_reachedCapacityLimit != null)
                {
                    event_KMHook_reachedCapacityLimit();
                }
            }
        }

        KMCoin coin = _collider.GetComponent<KMCoin>();
        if (coin != null)
        {
            KMSoundFXPlayer.instance.PlayCoinPickedSound();

            if (event_KMHook_CoinCaught != null)
            {
                event_KMHook_CoinCaught(coin);
            }

            // A points popup showing the coin's value is created under the coin's parent, at the
            // coin's position and depth.
            GameObject pointsIndicatorInstance = NGUITools.AddChild(coin.transform.parent.gameObject, _pointsIndicator.gameObject);
            KMPointsIndicator kmpi = pointsIndicatorInstance.GetComponent<KMPointsIndicator>();

            kmpi.pointValue = coin._value;

            kmpi.GetComponent<UIWidget>().depth = coin.GetComponent<UIWidget>().depth;
            kmpi.transform.position = coin.transform.position;

            Destroy(coin.gameObject);
        }

        KMFloatingPowerup floatingPowerup = _collider.GetComponent<KMFloatingPowerup>();
        if (floatingPowerup != null)
        {
            if (event_KMHook_PowerupCaught != null)
            {
                event_KMHook_PowerupCaught(floatingPowerup);
            }
            Destroy(floatingPowerup.gameObject);
        }

        KMMine mineBomb = _collider.GetComponent<KMMine>();
        if (mineBomb != null)
        {
            KMSoundFXPlayer.instance.PlayExplosionSound();

            GameObject mineExplosionInstance = NGUITools.AddChild(KMStage.instance._coinsParentGO, KMStage.instance._mineExplosionPF);
            mineExplosionInstance.transform.position = mineBomb.transform.position;
            
            Destroy(mineBomb.gameObject);

            UISpriteAnimation mineExplosionSpriteAnimation = mineExplosionInstance.GetComponentInChildren<UISpriteAnimation>();

            // The explosion object removes itself after half a second.
            Destroy(mineExplosionInstance, 0.5f);

            if (event_KMItemCollector_MineTouched != null)
            {
                event_KMItemCollector_MineTouched(mineBomb);
            }

            // Touching a mine drops every carried toy and fires ToyFreed for each one.
            FreeToys();
        }
    }

    public void FreeToys()
    {
        foreach (GameObject go in _caughtToys)
        {
            KMCollectedToy kmcToy = go.GetComponent<KMCollectedToy>();

            if (event_KMItemCollector_ToyFreed != null)
            {
                event_KMItemCollector_ToyFreed(kmcToy);
            }
            Destroy(go);
        }
        // The list is cleared only after the loop, because removing items during a foreach would
        // throw.
        _caughtToys.Clear();
    }
    public void CollectToys(bool throwToys)
    {
        if (throwToys)
        {
            foreach (GameObject go in _caughtToys)
            {
                var rigidbody = go.AddComponent<Rigidbody2D>();
                rigidbody.gravityScale = 0;
                // Thrown toys fly up at 8 to 11 units per second. The sideways range is shifted by
                // the collector's x so the spread centres on x = 0; at x = 3 it runs from -8 to 2.
                rigidbody.velocity = Random.Range(8, 12) * Vector2.up + Random.Range(-5f - transform.position.x, 5f - transform.position.x) * Vector2.right;
                // Reparenting to the coins parent lets the toy fly free of the hook.
                rigidbody.transform.parent = KMStage.instance._coinsParentGO.transform;

                KMInvokeParticles kmInvokeParticles = go.AddComponent<KMInvokeParticles>();
                // A particle effect is scheduled after a random delay of 0.5 to 1 second.
                kmInvokeParticles._createAfterTime = Random.Range(0.5f, 1f);
                kmInvokeParticles._destroyAfterTime = 2;
                kmInvokeParticles._particleSystem = KMStage.instance._toyParticleSystem;
            }
        }
        else
        {
            foreach (GameObject go in _caughtToys)
            {
                Destroy(go);
            }
        }

        // Both paths empty the list, so the capacity count starts again from zero.
        _caughtToys.Clear();
    }
}
