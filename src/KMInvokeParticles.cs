/*
 * After one delay, plays the pickup sound, hides the toy's sprite and shows a pooled particle
 * effect here; after a second delay, it hides the effect and destroys this object. All instances
 * share one static pool of ten copies and a round-robin index, so the copies come from whichever
 * instance's prefab built the pool.
 */
using UnityEngine;
using System.Collections;

public class KMInvokeParticles : MonoBehaviour
{
	public ParticleSystem _particleSystem;
	public float _createAfterTime;
	public float _destroyAfterTime;
	private Transform _cachedParent;

	static private int _psIndex = 0;
	private static ParticleSystem[] _particleSystems = null;

	void Start()
	{
		// Rebuilt when a scene load or a destroyed parent took any pooled system with it.
		if (_particleSystems == null || System.Array.Exists(_particleSystems, pooled => pooled == null))
		{
			_particleSystems = new ParticleSystem[10];
			
			for (int i = 0; i != 10; i++)
			{
				GameObject gameObject = Instantiate(_particleSystem.gameObject) as GameObject;
				_particleSystems[i] = gameObject.particleSystem;
				_particleSystems[i].gameObject.SetActive(false);
			}
		}

		_cachedParent = transform.parent;
		
		StartCoroutine("coroutine_Prepare");
	}
	
	private IEnumerator coroutine_Prepare()
	{
		yield return new WaitForSeconds(_createAfterTime);
		
		KMSoundFXPlayer.instance.PlayToyPickedSound();

		UISprite toy = GetComponentInChildren<UISprite>();
		toy.enabled = false;
		
		ParticleSystem ps = _particleSystems[_psIndex];
		ps.time = 0.0f;
		ps.gameObject.SetActive(true);
		_psIndex++;
		
		// The index wraps after slot 9, so an eleventh overlapping pickup reuses a system that may
		// still be showing.
		if (_psIndex == 10)
		{
			_psIndex = 0;
		}	

		ps.transform.parent = _cachedParent;
		ps.transform.position = transform.position;

		yield return new WaitForSeconds(_destroyAfterTime);

		ps.gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
