/*
 * Acts as a trigger. For a non-trigger collider that holds a KMToy, it sends a bounce message to
 * this object and its parents with a chance of 2 in 100.
 */
using UnityEngine;

public class KMRandomBouncer : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (!otherCollider.isTrigger && Random.Range(0, 100) < 2 && otherCollider.GetComponent<KMToy>() != null)//2%
        {
            SendMessageUpwards("KMRandomBouncer_RandomBounce", otherCollider);
        }
    }
}
