/*
 * Flashes this object by tweening its color to black over 0.01 seconds, then back to white over
 * 0.1 seconds.
 */
using DaikonForge.Tween;
using UnityEngine;

public class KMFlashWidget : MonoBehaviour
{
	public void FlashButton()
	{
		TweenColor tweenColor = TweenColor.Begin(gameObject, 0.01f, Color.black);
		tweenColor.callWhenFinished = "Restore";
		tweenColor.eventReceiver = gameObject;
	}

	private void Restore()
	{
		TweenColor tweenColor = TweenColor.Begin(gameObject, 0.1f, Color.white);
	}
}
