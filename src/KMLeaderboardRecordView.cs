/*
 * Holds one leaderboard row: SetPosition writes the same rank into every position label, and
 * SetRecord writes a player's name and score.
 */
using UnityEngine;

public class KMLeaderboardRecordView : MonoBehaviour
{
   public UILabel[] _positionLabels;
   public UILabel _nameLabel;
   public UILabel _scoreLabel;
   public void SetPosition(int position)
   {
      foreach (UILabel label in _positionLabels)
      {
         label.text = position.ToString();
      }
   }
   
   public void SetRecord(string playerName, long score)
   {
      _nameLabel.text = playerName;
      _scoreLabel.text = score.ToString();
   }
}
