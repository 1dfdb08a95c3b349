/*
 * Provides an on-screen debug panel for tuning stage and powerup balance values and for resetting
 * or saving player data. On every GUI pass, OnGUI draws a scrollable column and shows each value
 * in a text field, then parses the text straight back into the Balancing.stage fields and the hook
 * and reel powerup arrays. The public methods are separate one-shot actions: ApplyChanges sets up
 * the stage again, ResetPlayer clears stored preferences, purchases, statistics and settings,
 * ResetServerData resets the leaderboard, ShowFPS toggles an FPS tester, and SavePlayer saves
 * through the game controller's serializer.
 */
using UnityEngine; 

public class KMParamWindow : MonoBehaviour {

  /// <summary>
  /// Kept between OnGUI calls so the scroll view remembers how far the panel is scrolled.
  /// </summary>
  Vector2 _scrollPosition;
	
  public KMParamWindow() {}
  
  public void ApplyChanges() {
    // OnGUI writes edited values at once; this method only calls SetupStage on the stage instance
    // and sets nothing itself.
    KMStage.instance.SetupStage();
  }
  
  public void ResetPlayer()
  {
    PlayerPrefs.DeleteAll();
    PlayerPrefs.Save();

		// Purchases are cleared only when an IAP manager instance already exists and reports a
		// connection.
		if(KMIAPManager.existingInstance != null && KMIAPManager.instance.isConnected)
			KMIAPManager.instance.ClearPurchases();
		
    KMGameCenterManager.instance.ResetPlayerData();
		KMPlayer.instance.ResetStatistics();
    KMRemoteSerializer.instance.Save();
    KMLocalPlayerSerializer.instance.Save();
    KMPlayer.instance.NotifyAllDataChanged();
    KMApplicationSettings.instance.Reset();
    // Deleting again after the resets and saves above also removes any PlayerPrefs keys those
    // steps wrote.
    PlayerPrefs.DeleteAll();
    PlayerPrefs.Save();
  }
  
  public void ResetServerData()
  {
    KMGameCenterManager.instance.ResetLeaderBoard();
  }
  
  public void ShowFPS()
  {
    KMTESTFPSTester _testFPSTester = FindObjectOfType<KMTESTFPSTester>();
    _testFPSTester.enabled = !_testFPSTester.enabled;
  }
  
  public void SavePlayer()
  {
    GameController.instance.playerSerializer.Save();
  }
  
  void OnGUI(){
    // The panel starts 50 pixels down and fills the rest of the screen height at a fixed 300-pixel
    // width.
    Rect area = new Rect(0,50,300, Screen.height-50);
    GUI.Box(area,string.Empty);
    GUI.Box(area, string.Empty);
    GUILayout.BeginArea(area);
		_scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
    GUI.skin.label.fontSize = 12 ;
    GUILayout.BeginVertical();

    GUILayout.BeginHorizontal();
    GUILayout.Label("stage width");
    string _value_string = GUILayout.TextField(Balancing.stage._widthOfStage.ToString(), 10);
    // TryParse writes into the field even when parsing fails, setting it to 0, so clearing the box
    // (for example "12.5" to "") makes the width 0 until a number is typed.
    float.TryParse(_value_string, out Balancing.stage._widthOfStage);
    GUILayout.EndHorizontal();

    GUILayout.BeginHorizontal();
    GUILayout.Label("height of single water zone");
    _value_string = GUILayout.TextField(Balancing.stage._heightOfSingleZone.ToString(), 10);
    float.TryParse(_value_string, out Balancing.stage._heightOfSingleZone);
    GUILayout.EndHorizontal();

    GUILayout.BeginHorizontal();
    GUILayout.Label("water drain time");
    _value_string = GUILayout.TextField(Balancing.stage._stageDuration.ToString(), 10);
    float.TryParse(_value_string, out Balancing.stage._stageDuration);
    GUILayout.EndHorizontal();

    GUILayout.Label("HOOKS");

    KMHookPowerup _hookPrefab = KMPowerupManager.instance.powerupPF("Hook") as KMHookPowerup;
    // Walks every level from BASIC up to and including _maxLevel, using the level as an array
    // index, so each array must hold at least (int)_maxLevel + 1 entries.
    for (KMPowerup.Level i = KMPowerup.Level.BASIC; i <= _hookPrefab._maxLevel; ++i) {

      GUILayout.Label("Hook:"+_hookPrefab._names[(int)i]);

      GUILayout.BeginHorizontal();
      GUILayout.Label("Toys capacity:");
      _value_string = GUILayout.TextField(_hookPrefab._maxCapacities[(int)i].ToString(), 3);
      // Edits go straight into the arrays of the object returned by powerupPF, and the box allows
      // at most 3 characters.
      int.TryParse(_value_string, out _hookPrefab._maxCapacities[(int)i]);
      GUILayout.EndHorizontal();

      GUILayout.BeginHorizontal();
      GUILayout.Label("Ascend speed:");
      _value_string = GUILayout.TextField(_hookPrefab._ascendSpeed[(int)i].ToString(), 4);
      float.TryParse(_value_string, out _hookPrefab._ascendSpeed[(int)i]);
      GUILayout.EndHorizontal();

      GUILayout.BeginHorizontal();
      GUILayout.Label("Ascend speed multiplier:");
      _value_string = GUILayout.TextField(_hookPrefab._ascendSpeedMultiplier[(int)i].ToString(), 4);
      float.TryParse(_value_string, out _hookPrefab._ascendSpeedMultiplier[(int)i]);
      GUILayout.EndHorizontal();


      GUILayout.BeginHorizontal();
      GUILayout.Label("Descend speed:");
      _value_string = GUILayout.TextField(_hookPrefab._descendSpeed[(int)i].ToString(), 4);
      float.TryParse(_value_string, out _hookPrefab._descendSpeed[(int)i]);
      GUILayout.EndHorizontal();

       GUILayout.BeginHorizontal();
      GUILayout.Label("Descend speed multiplier:");
      _value_string = GUILayout.TextField(_hookPrefab._descendSpeedMultuplier[(int)i].ToString(), 4);
      float.TryParse(_value_string, out _hookPrefab._descendSpeedMultuplier[(int)i]);
      GUILayout.EndHorizontal();
    
       GUILayout.BeginHorizontal();
      GUILayout.Label("Side speed:");
      _value_string = GUILayout.TextField(_hookPrefab._sideSpeed[(int)i].ToString(), 4);
      float.TryParse(_value_string, out _hookPrefab._sideSpeed[(int)i]);
      GUILayout.EndHorizontal();
    }

    GUILayout.Label("REELS");
    KMReelPowerup _reelPrefab = KMPowerupManager.instance.powerupPF("Reel") as KMReelPowerup;
    for (KMPowerup.Level i = KMPowerup.Level.BASIC; i <= _reelPrefab._maxLevel; ++i) {

      GUILayout.Label("Reel:" + _reelPrefab._names[(int)i]);

      GUILayout.BeginHorizontal();
      GUILayout.Label("Depth multiplier ( 0.0 to 3.0 ):");
      _value_string = GUILayout.TextField(_reelPrefab._maxDepths[(int)i].ToString(), 3);
      float.TryParse(_value_string, out _reelPrefab._maxDepths[(int)i]);
      GUILayout.EndHorizontal();
    }

    GUILayout.EndVertical();
    GUILayout.EndScrollView();
    GUILayout.EndArea();
	}
}
