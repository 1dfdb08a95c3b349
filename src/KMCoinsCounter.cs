/*
 * Keeps a UILabel showing the player's coin count. It subscribes to the player's coin-change and
 * all-data-change events in Awake, rewrites the label on each event and on every enable, and
 * unsubscribes on destroy.
 */
using DaikonForge.Tween;
using UnityEngine;

public class KMCoinsCounter : MonoBehaviour
{
	public UILabel _label;

	private void Awake()
	{
		KMPlayer.instance.event_KMPlayer_CoinsCountChanged += handler_KMPlayer_CoinsCountChanged;
		KMPlayer.instance.event_KMPlayer_AllDataChanged += handler_KMPlayer_AllDataChanged;
		_label.text = KMPlayer.instance.coinsCount.ToString();
	}

	private void OnEnable()
	{
		_label.text = KMPlayer.instance.coinsCount.ToString();
	}

	private void OnDestroy()
	{
		// Guarded by existingInstance, so unsubscribing is skipped when no player object exists at
		// destroy time.
		if (KMPlayer.existingInstance != null)
		{
			KMPlayer.instance.event_KMPlayer_CoinsCountChanged -= handler_KMPlayer_CoinsCountChanged;
			KMPlayer.instance.event_KMPlayer_AllDataChanged -= handler_KMPlayer_AllDataChanged;
		}
	}

	private void handler_KMPlayer_CoinsCountChanged()
	{
		_label.text = KMPlayer.instance.coinsCount.ToString();
	}

	private void handler_KMPlayer_AllDataChanged()
	{
		_label.text = KMPlayer.instance.coinsCount.ToString();
	}
}
