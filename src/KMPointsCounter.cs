/*
 * Keeps a UILabel showing the current game session's collected points. It updates on the session's
 * points-changed event and once in Awake to show the starting value.
 */
using DaikonForge.Tween;
using UnityEngine;

public class KMPointsCounter : MonoBehaviour
{
	public UILabel _label;

	private void Awake()
	{
		KMPlayer.instance.gameSession.event_KMGameSession_PointsCountChanged += handler_KMGameSession_PointsCountChanged;
		handler_KMGameSession_PointsCountChanged();
	}

	private void OnDestroy()
	{
		if (KMPlayer.existingInstance != null)
		{
			KMPlayer.instance.gameSession.event_KMGameSession_PointsCountChanged -= handler_KMGameSession_PointsCountChanged;
		}
	}

	private void handler_KMGameSession_PointsCountChanged()
	{
		_label.text = KMPlayer.instance.gameSession.collectedPoints.ToString();
	}
}
