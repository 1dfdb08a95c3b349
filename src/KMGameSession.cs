/*
 * Tracks one play session: the constructor subscribes to the hook's item collector and to the
 * static powerup activation event, and those handlers add points, count toys and coins by type and
 * tally powerup activations, raising change events for listeners. ResetSession zeroes the tallies,
 * recomputes the score multiplier from mission progress and an IAP bonus, reactivates owned
 * infinite powerups and notifies listeners, while ApplyResults only raises the finished event.
 * Movement speeds, capacity and depth settings are plain values set from outside that ResetSession
 * leaves untouched. totalScore multiplies raw points by the session multiplier.
 */
using UnityEngine;
using System.Collections.Generic;

public class KMGameSession {
	/// <summary>
	/// Sum of each caught coin's _value, kept apart from points.
	/// </summary>
	private int _collectedGoldValue = 0;

	private int _collectedLightToys = 0;

	private int _collectedMediumToys = 0;

	private int _collectedHeavyToys = 0;

	private int _collectedSpecialToys = 0;

	private int _collectedPoints = 0;
	
	private int _collectedGoldCoins = 0;
	
	private int _collectedRedCoins = 0;
	
	private int _collectedBlueCoins = 0;
	
	private int _collectedZallevikCoins = 0;

	// (powerupId : number of activations) dictionary
	private Dictionary<string, int> _powerupUsages = new Dictionary<string, int>();

	private int _maxToysCapacity = 0;

	private float _ascendSpeed;

	private float _descendSpeed;

	private float _sideSpeed;

	private float _maxDepthMultiplier;

	/// <summary>
	/// Applied to each caught toy's points at catch time; coins ignore it.
	/// </summary>
	private int _toyPointsMultiplier = 1;

	/// <summary>
	/// Applied to the whole point total only when totalScore is read, so changing it rescales
	/// points already collected.
	/// </summary>
	private int _totalScoreMultiplier = 1;

	private float _ascendSpeedMultiplier = 1.0f;

	private float _descendSpeedMultiplier = 1.0f;
	
	public event KMGameSession_SessionFinishedNormally event_KMGameSession_SessionFinishedNormally;
	public event KMGameSession_PointsCountChanged event_KMGameSession_PointsCountChanged;
	public event KMGameSession_CollectedItemsChanged event_KMGameSession_CollectedItemsChanged;


	// event raised when the powerup usage count changes
	public event KMGameSession_PowerupUsagesCountChanged event_KMGameSession_PowerupUsagesCountChanged;

    public delegate void KMGameSession_SessionFinishedNormally();
    public delegate void KMGameSession_PointsCountChanged();
    public delegate void KMGameSession_CollectedItemsChanged();
    public delegate void KMGameSession_PowerupUsagesCountChanged();


	public Dictionary<string, int> powerupUsages
	{
		get
		{
			return _powerupUsages;
		}
	}


	/// <summary>
	/// Counts activations per id: the first activation stores 1 and each later one adds 1, so an id
	/// activated three times maps to 3.
	/// </summary>
	void handler_KMPowerupManager_powerupActivated(string id)
	{
		int currentUsages = 1;

		// already used
		if(_powerupUsages.ContainsKey(id))
		{
			currentUsages =_powerupUsages[id] + 1;
		}

		_powerupUsages[id] = currentUsages;

		// new count
		if(event_KMGameSession_PowerupUsagesCountChanged != null)
		{
			event_KMGameSession_PowerupUsagesCountChanged() ;
		}
	}

	// Constructor
	public KMGameSession()
	{
		// Without a hook no toy or coin events are handled, so item counters and points stay at
		// zero; the powerup subscription below is made either way.
		if ( KMImportantObjects.instance.hook != null ){
			KMImportantObjects.instance.hook._itemCollector.event_KMHook_ToyCaught += handler_KMHook_ToyCaught;
			KMImportantObjects.instance.hook._itemCollector.event_KMHook_CoinCaught += handler_KMHook_CoinCaught;
			KMImportantObjects.instance.hook._itemCollector.event_KMItemCollector_ToyFreed += handler_KMItemCollector_ToyFreed; 
		} else {
			Debug.LogWarning("Hook not set");
		}

		KMPowerupManager.event_KMPowerupManager_powerupActivated += handler_KMPowerupManager_powerupActivated;
	}

	public void ApplyResults ()
	{
		if ( event_KMGameSession_SessionFinishedNormally != null ){
			event_KMGameSession_SessionFinishedNormally();
		}
	}

	public void ResetSession()
	{
		_collectedGoldValue = 0;
		_collectedLightToys = 0;
		_collectedMediumToys = 0;
		_collectedHeavyToys = 0;
		_collectedSpecialToys = 0;
		_collectedPoints = 0;
		_collectedGoldCoins = 0;
		_collectedRedCoins = 0;
		_collectedBlueCoins = 0;
		_collectedZallevikCoins = 0;
		_toyPointsMultiplier = 1;
		// Example: missions set index 2 and IAP bonus 1 give 2 + 1 + 1 = 4.
		_totalScoreMultiplier = KMMissionsManager.instance.currentMissionsSetIndex + 1 + KMPlayer.instance.iapMultiplierBonus;
		// Only on the last missions set: if its first three current missions are all done, one
		// more is added, so 4 becomes 5.
		if (KMMissionsManager.instance.currentMissionsSetIndex+1 == KMMissionsManager.instance._missionsSets.Length){
			bool allMissionsFinished = true;
			for ( int missionNumber = 0; missionNumber != 3; missionNumber++ ){
				if ( !KMMissionsManager.instance.currentMissions[missionNumber].isDone ) {
					allMissionsFinished = false;
					break;
				}
			}
			if ( allMissionsFinished == true ){
				_totalScoreMultiplier++;
			}
		}

		// Cleared before the reactivation loop below, so any activations counted during that loop
		// are kept for the new session.
		_powerupUsages.Clear();

		if ( event_KMGameSession_PointsCountChanged != null ){
			event_KMGameSession_PointsCountChanged();
		}

		// Each owned powerup found here is activated at the player's stored level for its id.
		foreach ( KMPowerup powerup in KMPowerupManager.instance._powerupPFs ){
			if ( powerup._durations.Length == 0 ){ // we need to inform only *infinite* powerups
				if ( KMPlayer.instance.HasPowerup( powerup._id ) ){
					KMPowerupManager.instance.ActivatePowerup( powerup._id, KMPlayer.instance.PowerupLevel( powerup._id ) );
				}
			}
		}

		// Raised last, after reactivation, so listeners read the final reset state.
		if ( event_KMGameSession_CollectedItemsChanged != null ){
			event_KMGameSession_CollectedItemsChanged();
		}
	}

	public int collectedGoldValue {
		get {
			return _collectedGoldValue;
		}
	}

	public int collectedLightToys {
		get {
			return _collectedLightToys;
		}
	}

	public int collectedMediumToys {
		get {
			return _collectedMediumToys;
		}
	}

	public int collectedHeavyToys {
		get {
			return _collectedHeavyToys;
		}
	}

	public int collectedSpecialToys {
		get {
			return _collectedSpecialToys;
		}
	}

	public int collectedPoints {
		get {
			return _collectedPoints;
		}
	}
	
	public int collectedGoldCoins {
		get {
			return _collectedGoldCoins;
		}
	}
	
	public int collectedRedCoins {
		get {
			return _collectedRedCoins;
		}
	}
	
	public int collectedBlueCoins {
		get {
			return _collectedBlueCoins;
		}
	}

	public int collectedZallevikCoins {
		get {
			return _collectedZallevikCoins;
		}
	}

	public int maxToysCapacity {
		get {
			return _maxToysCapacity;
		}
		set {
			_maxToysCapacity = value;
		}
	}

	public float ascendSpeed {
		get {
			return _ascendSpeed;
		}
		set {
			_ascendSpeed = value;
		}
	}
	public float ascendSpeedMultiplier {
		get {
			return _ascendSpeedMultiplier;
		}
		set {
			_ascendSpeedMultiplier = value;
		}
	}

	public float descendSpeed {
		get {
			return _descendSpeed;
		}
		set {
			_descendSpeed = value;
		}
	}
	public float descendSpeedMultiplier {
		get {
			return _descendSpeedMultiplier;
		}
		set {
			_descendSpeedMultiplier = value;
		}
	}

	public float sideSpeed {
		get {
			return _sideSpeed;
		}
		set {
			_sideSpeed = value;
		}
	}

	public float maxHookDepth {
		get {
			// Example: free height 10, zone height 20 and multiplier 3 give 70; the multiplier
			// starts at 0, so until it is set the depth equals the free height.
			return Balancing.stage._toyFreeHeight + Balancing.stage._heightOfSingleZone * _maxDepthMultiplier;
		}
	}
	
	/// <summary>
	/// Write-only; its effect is read back only through maxHookDepth.
	/// </summary>
	public float maxDepthMultiplier{
		set {
			_maxDepthMultiplier = value;
		}
	}

	public int totalScore {
		get {
			// Example: 250 points with multiplier 4 give 1000.
			return _collectedPoints * _totalScoreMultiplier;
		}
	}

	void handler_KMItemCollector_ToyFreed(KMCollectedToy collectedToy)
	{
		// The collected toy keeps the points its catch added, under the multiplier then in force.
		_collectedPoints -= collectedToy._points;
		if( event_KMGameSession_PointsCountChanged != null )
		{
			event_KMGameSession_PointsCountChanged();
		}
	}

	void handler_KMHook_ToyCaught(KMToy toy)
	{
		// Example: a 50-point toy with multiplier 2 adds 100.
		_collectedPoints += toy._points * _toyPointsMultiplier;
		// Raised before the type counters change, so handlers of this event still see the old item
		// counts.
		if( event_KMGameSession_PointsCountChanged != null )
		{
			event_KMGameSession_PointsCountChanged();
		}
		// A special toy is counted here and also under its weight type below.
		KMSpecialToy specialToy = toy.GetComponent<KMSpecialToy>();
		if( specialToy != null )
		{
			_collectedSpecialToys += 1;
		}

		switch( toy._type )
		{
		case KMToy.Type.LIGHT:
			_collectedLightToys += 1;
			break;
		case KMToy.Type.MEDIUM:
			_collectedMediumToys += 1;
			break;
		case KMToy.Type.HEAVY:
			_collectedHeavyToys += 1;
			break;
		// Other types add points but no type counter.
		default:
			break;
		}

		if ( event_KMGameSession_CollectedItemsChanged != null ){
			event_KMGameSession_CollectedItemsChanged();
		}
	}

	public int toyPointsMultiplier {
		get {
			return _toyPointsMultiplier;
		}
		set {
			_toyPointsMultiplier = value;
		}
	}

	public int totalScoreMultiplier {
		get {
			return _totalScoreMultiplier;
		}
		set {
			_totalScoreMultiplier = value;
		}
	}

	void handler_KMHook_CoinCaught(KMCoin coin)
	{
		// Every coin adds a flat 10 points, whatever its type or the toy multiplier.
		_collectedPoints += 10;
		if( event_KMGameSession_PointsCountChanged != null )
		{
			event_KMGameSession_PointsCountChanged();
		}
		_collectedGoldValue += coin._value;

		switch ( coin._type ){
		case KMCoin.Type.GOLD:
			_collectedGoldCoins++;
			break;
		case KMCoin.Type.RED:
			_collectedRedCoins ++;
			break;
		case KMCoin.Type.BLUE:
			_collectedBlueCoins++;
			break;
		case KMCoin.Type.ZALLEVIK:
			_collectedZallevikCoins++;
			break;
		// An unknown type still keeps the 10 points and gold value already added.
		default:
			Debug.LogWarning ("unexpected type of coin");
			break;
		}

		if ( event_KMGameSession_CollectedItemsChanged != null ){
			event_KMGameSession_CollectedItemsChanged();
		}
	}
}
