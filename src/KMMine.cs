/*
 * Holds only a minimum and a maximum depth for a mine, with no behaviour of its own.
 */
using UnityEngine;

public class KMMine : MonoBehaviour
{
    public float _minimalDepth;
    public float _maximalDepth;
}
