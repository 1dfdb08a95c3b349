/*
 * Defines a game center base class with a connection status, one 100-slot score array and four
 * events: start connecting, connected, disconnected and scores read. Connect sets the status to
 * CONNECTING and raises the start event itself. The protected notify methods let a subclass raise
 * the other three events, and the subclass sets _connectionStatus. Every other virtual method does
 * nothing or returns a default, such as a null player ID or an empty URL.
 */
using UnityEngine;

public class KMAbstractGameCenter
{
	public delegate void KMAbstractGameCenter_StartConnecting();
	public event KMAbstractGameCenter_StartConnecting event_KMAbstractGameCenter_StartConnecting;

	public delegate void KMAbstractGameCenter_Connected();
	public event KMAbstractGameCenter_Connected event_KMAbstractGameCenter_Connected;

	public delegate void KMAbstractGameCenter_Disconnected();
	public event KMAbstractGameCenter_Disconnected event_KMAbstractGameCenter_Disconnected;

	public delegate void KMAbstractGameCenter_ScoresRead(Score[] scores);
	public event KMAbstractGameCenter_ScoresRead event_KMAbstractGameCenter_ScoresRead;

	public enum ConnectionStatus
	{
		NOT_CONNECTED,
		CONNECTING,
		CONNECTED
	};

	public struct Score
	{
		public string _playerName;
		public long _score;
		
		/// <summary>
		/// The int score widens into the long field, so any int value fits.
		/// </summary>
		public Score(string playerName, int score)
		{
			_playerName = playerName;
			_score = score;
		}
	}

	protected ConnectionStatus _connectionStatus;
	public ConnectionStatus connectionStatus {get{return _connectionStatus;}}
	/// <summary>
	/// Holds 100 entries and is allocated once; nothing in this class fills it.
	/// </summary>
	protected Score[] _scores = new Score[100];
	
	public virtual void OnDestroy()
	{
		
	}
	
	public virtual string GameCenterName()
	{
		return "game center";
	}
	
	public virtual string URLToGame()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// The status changes before the event is raised, so handlers already read CONNECTING; nothing
	/// here ever moves it to CONNECTED.
	/// </summary>
	public virtual void Connect()
	{
		_connectionStatus = ConnectionStatus.CONNECTING;
		if (event_KMAbstractGameCenter_StartConnecting != null)
		{
			event_KMAbstractGameCenter_StartConnecting();
		}
	}
	
	protected void notify_KMAbstractGameCenter_Connected()
	{
		if (event_KMAbstractGameCenter_Connected != null)
		{
			event_KMAbstractGameCenter_Connected();
		}
	}
	
	protected void notify_KMAbstractGameCenter_Disconnected()
	{
		if (event_KMAbstractGameCenter_Disconnected != null)
		{
			event_KMAbstractGameCenter_Disconnected();
		}
	}
	
	/// <summary>
	/// Handlers receive the array reference itself, not a snapshot of its entries.
	/// </summary>
	protected void notify_KMAbstractGameCenter_ScoresRead(Score[] scores)
	{
		if (event_KMAbstractGameCenter_ScoresRead != null)
		{
			event_KMAbstractGameCenter_ScoresRead(scores);
		}
	}
	
	public virtual void Disconnect()
	{
		
	}
	
	public virtual string PlayerID()
	{
		return null;
	}
	
	public virtual void PublishScore(int score)
	{
		
	}

	public virtual void ReadLeaderBoardScores(int scoresToRead)
	{
		
	}

	public virtual void ResetLeaderboard()
	{
		
	}
	
	public virtual void ResetPlayerData()
	{
		
	}
	
	public virtual void OpenRateGameWebsite()
	{
		
	}
}
