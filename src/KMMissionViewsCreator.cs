/*
 * Empty component; its Awake has no body.
 */
using UnityEngine;

public class KMMissionViewsCreator : MonoBehaviour
{
    private void Awake()
    {
    }
}
