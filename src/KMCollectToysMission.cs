/*
 * Counts every toy the hook catches, whatever its kind, as long as the hook-level and magnet
 * conditions hold; the base class compares the count with _count.
 */
using UnityEngine;

public class KMCollectToysMission : KMCollectItemMission
{
    private void Awake()
    {
        KMImportantObjects.instance.hook._itemCollector.event_KMHook_ToyCaught += new KMItemCollector.KMHook_ToyCaught(handler_KMHook_ToyCaught);
    }
    private void OnDestroy()
    {
        if (KMImportantObjects.existingInstance != null && KMImportantObjects.existingInstance.hook)
        {
            KMImportantObjects.existingInstance.hook._itemCollector.event_KMHook_ToyCaught -= new KMItemCollector.KMHook_ToyCaught(handler_KMHook_ToyCaught);
        }
    }
    
    private void handler_KMHook_ToyCaught(KMToy toy)
    {
        // The caught toy itself is ignored; only the hook and magnet check decides whether it
        // counts.
        if (IsHookAndMagnetValid())
        {
            _collectedCount++;
        }
    }
}
