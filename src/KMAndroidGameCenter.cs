using UnityEngine;

#if UNITY_ANDROID

public class KMAndroidGameCenter : KMAbstractGameCenter
{
	public KMAndroidGameCenter()
	{
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected",handler_GooglePlayConnection_OnPlayerConnected);
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected",handler_GooglePlayConnection_OnPlayerDisconnected);
		SA_Singleton<GooglePlayManager>.instance.addEventListener("score_request_received", handler_GooglePlayManager_LeaderboardRead);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		if (false == SA_Singleton<GooglePlayConnection>.IsDestroyed)
		{
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected",handler_GooglePlayConnection_OnPlayerConnected);
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected",handler_GooglePlayConnection_OnPlayerDisconnected);
			SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_request_received", handler_GooglePlayManager_LeaderboardRead);
		}
	}
	
	public override string GameCenterName()
	{
		return "Google Play";
	}
	
	public override string URLToGame()
	{
		return "https://play.google.com/store/apps/details?id=" + KMApplicationVersion.instance._bundleIdentifier;
	}
	
	public override void Connect()
	{
		base.Connect ();
		SA_Singleton<GooglePlayConnection>.instance.connect();
	}
	
	public override void Disconnect()
	{
		base.Disconnect();
		SA_Singleton<GooglePlayConnection>.instance.disconnect();
	}
	
	public override string PlayerID()
	{
		return SA_Singleton<GooglePlayManager>.instance.player.playerId;
	}
	
	public override void PublishScore(int score)
	{
		if (SA_Singleton<GooglePlayManager>.instance.player != null)
		{
			SA_Singleton<GooglePlayManager>.instance.submitScoreById(KMApplicationVersion.instance._leaderboardID, KMPlayer.instance.highScore);
		}
	}
	
	public override void ReadLeaderBoardScores(int scoresToRead)
	{
		SA_Singleton<GooglePlayManager>.instance.loadTopScores(KMApplicationVersion.instance._leaderboardID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, scoresToRead);
	}

	public override void ResetLeaderboard()
	{
		SA_Singleton<GooglePlayManager>.instance.resetLeaderBoard(KMApplicationVersion.instance._leaderboardID);
	}

	public override void ResetPlayerData()
	{
		SA_Singleton<GooglePlayManager>.instance.submitScoreById(KMApplicationVersion.instance._leaderboardID, 0);
	}
	
	public override void OpenRateGameWebsite()
	{
		Application.OpenURL(URLToGame());
	}
	
	void handler_GooglePlayConnection_OnPlayerConnected()
	{
		_connectionStatus = ConnectionStatus.CONNECTED;
		notify_KMAbstractGameCenter_Connected();
	}
	
	void handler_GooglePlayConnection_OnPlayerDisconnected()
	{
		_connectionStatus = ConnectionStatus.NOT_CONNECTED;
		notify_KMAbstractGameCenter_Disconnected();
	}
	
	void handler_GooglePlayManager_LeaderboardRead()
	{
		GPLeaderBoard leaderBoard = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(KMApplicationVersion.instance._leaderboardID);
		for (int i = 0; i != 100; ++i)
		{
			GPScore score = leaderBoard.GetScore(i + 1, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			_scores[i] = new KMAbstractGameCenter.Score();
			if (score != null)
			{
				_scores[i]._playerName = SA_Singleton<GooglePlayManager>.instance.GetPlayerById(score.playerId).name;
				_scores[i]._score = score.score;
			}
			else
			{
				_scores[i]._playerName = "-";
				_scores[i]._score = 0;
			}
		}
		notify_KMAbstractGameCenter_ScoresRead(_scores);
	}
}

#endif
