/*
 * Counts caught coins of the same type as the configured coin, but only while the hook-level and
 * magnet conditions in IsHookAndMagnetValid hold.
 */
using UnityEngine;

public class KMCollectCoinsMission : KMCollectItemMission
{
    public KMCoin _coin;

    private void Awake()
    {
        if (KMImportantObjects.instance.hook)
        {
            // Subscribes only when a hook exists; without one, this mission never counts anything.
            KMImportantObjects.instance.hook._itemCollector.event_KMHook_CoinCaught += new KMItemCollector.KMHook_CoinCaught(handler_KMHook_CoinCaught);
        }
    }
    private void OnDestroy()
    {
        // to hide that destroy error on shutdown lets use existing instance
        if (KMImportantObjects.existingInstance != null && KMImportantObjects.existingInstance.hook)
        {
            // Removing a new delegate for the same method on this instance detaches the handler
            // that Awake added.
            KMImportantObjects.existingInstance.hook._itemCollector.event_KMHook_CoinCaught -= new KMItemCollector.KMHook_CoinCaught(handler_KMHook_CoinCaught);
        }
    }
    private void handler_KMHook_CoinCaught(KMCoin coin)
    {
        if (_coin._type == coin._type && IsHookAndMagnetValid())
        {
            _collectedCount++;
        }
    }
}
