// Stand-in for the Android native plug-in's Google Play game services: GooglePlayConnection,
// GooglePlayManager, leaderboards and the one local player.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayerTemplate
{
    public string playerId;
    public string name;

    public GooglePlayerTemplate(string playerId, string name)
    {
        this.playerId = playerId;
        this.name = name;
    }
}

public class GPScore
{
    public string playerId;
    public int score;
}

[System.Serializable]
public class GPLeaderBoard
{
    public List<GPScore> scores = new List<GPScore>();

    /// <summary>Rank 1 is the best score; null past the last one.</summary>
    public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        // The time span and collection arguments are ignored; there is only the one list, sorted
        // best first.
        return rank >= 1 && rank <= scores.Count ? scores[rank - 1] : null;
    }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    /// <summary>Signs the local player in; the event comes on the next frame.</summary>
    public void connect()
    {
        StartCoroutine(NextFrame(true));
    }

    public void disconnect()
    {
        StartCoroutine(NextFrame(false));
    }

    private IEnumerator NextFrame(bool connected)
    {
        yield return null;
        GooglePlayManager.instance.player = connected ? new GooglePlayerTemplate(GooglePlayManager.LocalPlayerId, GooglePlayManager.LocalPlayerName) : null;
        Engine.Record(connected ? "game services: connected" : "game services: disconnected");
        dispatch(connected ? "player_connected" : "player_disconnected");
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public const string LocalPlayerId = "player@local.test";
    public const string LocalPlayerName = "Local Player";

    /// <summary>The signed-in player; null while signed out.</summary>
    public GooglePlayerTemplate player;
    private Dictionary<string, GPLeaderBoard> _leaderBoards = new Dictionary<string, GPLeaderBoard>();

    public void submitScoreById(string leaderboardId, int score)
    {
        if (player == null)
            return;
        List<GPScore> scores = GetLeaderBoard(leaderboardId).scores;
        GPScore mine = scores.Find(s => s.playerId == player.playerId);
        if (mine == null)
            scores.Add(mine = new GPScore { playerId = player.playerId, score = score });
        mine.score = System.Math.Max(mine.score, score);
        scores.Sort((a, b) => b.score.CompareTo(a.score));
        Engine.Record("game services: score " + leaderboardId + " " + score);
    }

    public void loadTopScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int count)
    {
        // Nothing is loaded and every argument is ignored; only the event is dispatched, so a
        // board holds just the scores submitted in this run.
        dispatch("score_request_received");
    }

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        GPLeaderBoard board;
        if (!_leaderBoards.TryGetValue(leaderboardId, out board))
            _leaderBoards[leaderboardId] = board = new GPLeaderBoard();
        return board;
    }

    public GooglePlayerTemplate GetPlayerById(string playerId)
    {
        return new GooglePlayerTemplate(playerId, playerId == LocalPlayerId ? LocalPlayerName : playerId);
    }

    public void resetLeaderBoard(string leaderboardId)
    {
        GetLeaderBoard(leaderboardId).scores.Clear();
    }
}
