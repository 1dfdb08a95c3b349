/*
 * Logs a message on Awake, and its other Unity callbacks have empty bodies.
 */
using UnityEngine;

public class KMUpsightOpeningChecker : MonoBehaviour {

	void Awake () {
		Debug.Log ("awake");
	}
	
	void Start () {
	

	}

	void Update(){

	}

	private void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
		}
	}
}
