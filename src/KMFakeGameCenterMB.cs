/*
 * Simulates a game center on a MonoBehaviour, using timed coroutines in place of network calls.
 * Connect raises the connected event after 2 seconds, Disconnect raises the disconnected event
 * after 0.1 seconds, and ReadScores fills 100 random scores after 2 seconds and raises the
 * scores-read event. Connect and Disconnect each stop the other's pending coroutine by name, so
 * the later call cancels the earlier one.
 */
using UnityEngine;
using System.Collections;

public class KMFakeGameCenterMB : MonoBehaviour
{
	public delegate void KMFakeGameCenterMB_Connected();
	public event KMFakeGameCenterMB_Connected event_KMFakeGameCenterMB_Connected;

	public delegate void KMFakeGameCenterMB_Disconnected();
	public event KMFakeGameCenterMB_Disconnected event_KMFakeGameCenterMB_Disconnected;

	public delegate void KMFakeGameCenterMB_ScoresRead(KMAbstractGameCenter.Score[] scores);
	public event KMFakeGameCenterMB_ScoresRead event_KMFakeGameCenterMB_ScoresRead;

	static private KMFakeGameCenterMB _instance;
	private KMAbstractGameCenter.Score[] _scores = new KMAbstractGameCenter.Score[100];

	/// <summary>
	/// Builds a fresh GameObject on first use; any copy already in the scene only triggers an error
	/// log and is not reused.
	/// </summary>
	static public KMFakeGameCenterMB instance
	{
		get
		{
			if (_instance == null)
			{
				KMFakeGameCenterMB existing = FindObjectOfType<KMFakeGameCenterMB>();
				if (existing != null)
				{
					Debug.LogError("KMFakeGameCenterMB should not be added to any object in editor.");
				}
				GameObject obj = new GameObject(typeof(KMFakeGameCenterMB).ToString());
				_instance = obj.AddComponent<KMFakeGameCenterMB>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Returns null until instance has been read once, so callers can check without creating one.
	/// </summary>
	static public KMFakeGameCenterMB existingInstance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Coroutines are started by name so StopCoroutine with the same string can cancel them.
	/// </summary>
	public void Connect()
	{
		StopCoroutine("coroutine_Disconnecting");
		StartCoroutine("coroutine_Connecting");
	}

	public void Disconnect()
	{
		StopCoroutine("coroutine_Connecting");
		StartCoroutine("coroutine_Disconnecting");
	}

	public void ReadScores()
	{
		StartCoroutine("coroutine_ReadLeaderBoardScores");
	}

	private IEnumerator coroutine_Connecting()
	{
		yield return new WaitForSeconds(2.0f);
		if (event_KMFakeGameCenterMB_Connected != null)
		{
			event_KMFakeGameCenterMB_Connected();
		}
	}

	private IEnumerator coroutine_Disconnecting()
	{
		yield return new WaitForSeconds(0.1f);
		if (event_KMFakeGameCenterMB_Disconnected != null)
		{
			event_KMFakeGameCenterMB_Disconnected();
		}
	}

	private IEnumerator coroutine_ReadLeaderBoardScores()
	{
		yield return new WaitForSeconds(2.0f);
		int index = 0;
		while (index != 100)
		{
			// Random.Range with ints excludes the upper bound, giving values from 1000 to 9999.
			_scores[index]._playerName = Random.Range(1000, 10000).ToString();
			_scores[index]._score = Random.Range(1000, 10000);
			index++;
		}
		if (event_KMFakeGameCenterMB_ScoresRead != null)
		{
			event_KMFakeGameCenterMB_ScoresRead(_scores);
		}
	}
}
