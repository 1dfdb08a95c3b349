/*
 * Pops a points label in from zero scale and shows the value for three seconds. It then fades the
 * label while doubling its scale and destroys it 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KMPointsIndicator : MonoBehaviour
{
    private UILabel _cachedLabel;

    void Awake()
    {
        _cachedLabel = GetComponent<UILabel>();
        transform.localScale = Vector3.zero;
        TweenScale.Begin(gameObject, 0.1f, Vector3.one);
    }

    public int pointValue
    {
        set
        {
            _cachedLabel.text = value.ToString();
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(3);
        TweenAlpha.Begin(gameObject, 0.1f, 0);
        TweenScale.Begin(gameObject, 0.1f, 2 * Vector3.one);
        Destroy(gameObject, 0.2f);
    }
}
