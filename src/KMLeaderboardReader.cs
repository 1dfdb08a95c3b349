/*
 * Posts a sort field to a leaderboard server and polls until the reply arrives, then logs it.
 * GetTopScores builds 100 random entries whose names are numbers 0–9999 as text and whose scores
 * are 100–9999, since the int Random.Range excludes its upper bound.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

class KMLeaderboardReader {
	public struct Score {
		public string _playerName;
		public int _score;
		
		public Score(string playerName, int score) {
			_playerName = playerName;
			_score = score;
		}
	}
	
	public static IEnumerator ReadScores() {
		WWWForm form = new WWWForm();
        form.AddField("sortby", "topscore");
        WWW www = new WWW("http://203.0.113.10:3001/top", form);
		
		// Polls once a second until the request finishes, then logs the result and releases the request.
		while(!www.isDone) {
			yield return new WaitForSeconds(1f);
		}
		
		Debug.Log(www.isDone);
		Debug.Log(www.text);
		www.Dispose();
	}
	
	public static List<KMLeaderboardReader.Score> GetTopScores() {
		List<KMLeaderboardReader.Score> scores = new List<KMLeaderboardReader.Score>();
		
		// Builds exactly 100 entries, and their order is not sorted by score.
		for(int i = 0; i != 100; i++) {
			scores.Add(new KMLeaderboardReader.Score(UnityEngine.Random.Range(0, 10000).ToString(), UnityEngine.Random.Range(100, 10000)));
		}
		
		return scores;
	}
}
