/*
 * Counts caught toys whose toyID matches the configured toy, under the same hook and magnet
 * conditions as the other collect missions.
 */
using UnityEngine;

public class KMCollectSpecificToyMission : KMCollectItemMission
{
    public KMToy _toy;

    private void Awake()
    {
        // Subscribes without checking for a hook, so a hook must already exist when this component
        // wakes.
        KMImportantObjects.instance.hook._itemCollector.event_KMHook_ToyCaught += new KMItemCollector.KMHook_ToyCaught(handler_KMHook_ToyCaught);
    }
    private void OnDestroy()
    {
        if (KMImportantObjects.existingInstance != null && KMImportantObjects.existingInstance.hook != null)
        {
            KMImportantObjects.instance.hook._itemCollector.event_KMHook_ToyCaught -= new KMItemCollector.KMHook_ToyCaught(handler_KMHook_ToyCaught);
        }
    }
    private void handler_KMHook_ToyCaught(KMToy toy)
    {
        if (toy.toyID == _toy.toyID && IsHookAndMagnetValid())
        {
            _collectedCount++;
        }
    }
}
