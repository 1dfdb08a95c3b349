/*
 * Plays a character's idle sprite animations on a loop. A coroutine shows several randomly chosen
 * idle head-and-body pairs, then one random action pair, and repeats, showing one pair at a time.
 * Play and Stop set a shared enabled flag, and the coroutine reads it after each animation.
 * Stopping mid-animation therefore lets the current clip finish before the static stopped event
 * fires. _isPlaying tells callers whether the coroutine can be restarted or stopped at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class KMIdleAnimationPlayer : MonoBehaviour
{
	public delegate void KMIdleAnimationPlayer_StoppedPlaying();

	public KMGameplayTweenedPanel _gameplayPanel;

	public UISpriteAnimation[] _idleHeadAnimations;

	public UISpriteAnimation[] _idleBodyAnimations;

	public UISpriteAnimation[] _actionHeadAnimations;

	public UISpriteAnimation[] _actionBodyAnimations;

	/// <summary>
	/// True while the coroutine waits out an animation; false in the end-of-frame gaps between
	/// animations and when nothing runs.
	/// </summary>
	private bool _isPlaying;

	private bool _playingEnabled;

	public static event KMIdleAnimationPlayer_StoppedPlaying event_KMIdleAnimationPlayer_StoppedPlaying;

	public bool isPlaying
	{
		get
		{
			return _isPlaying;
		}
	}

	public void PlayIdleAnimations()
	{
		_playingEnabled = true;
		if (!_isPlaying)
		{
			// Not mid-animation, so any coroutine waiting between animations is dropped and the
			// cycle starts over. Mid-animation, setting the flag is enough and the running
			// coroutine keeps going.
			StopAllCoroutines();
			StartCoroutine("coroutine_PlayIdleAnimations");
		}
	}

	public void StopIdleAnimations()
	{
		_playingEnabled = false;
		// Mid-animation, the coroutine raises the stopped event itself once the current clip ends.
		// Otherwise the coroutine is stopped here and the event is raised at once.
		if (!_isPlaying)
		{
			StopAllCoroutines();
			if (event_KMIdleAnimationPlayer_StoppedPlaying != null)
			{
				event_KMIdleAnimationPlayer_StoppedPlaying();
			}
		}
	}

	public void HideIdleAnimations()
	{
		int actionIndex = 0;
		// Head and body arrays are walked by the same index, so each body array must be at least
		// as long as its head array.
		while (actionIndex != _actionHeadAnimations.Length)
		{
			_actionHeadAnimations[actionIndex].GetComponent<UISprite>().enabled = false;
			_actionBodyAnimations[actionIndex].GetComponent<UISprite>().enabled = false;
			actionIndex++;
		}
		int idleIndex = 0;
		while (idleIndex != _idleHeadAnimations.Length)
		{
			_idleHeadAnimations[idleIndex].GetComponent<UISprite>().enabled = false;
			_idleBodyAnimations[idleIndex].GetComponent<UISprite>().enabled = false;
			idleIndex++;
		}
	}

	private IEnumerator coroutine_PlayIdleAnimations()
	{
		yield return new WaitForEndOfFrame();
		_gameplayPanel.DisableAnimations();
		while (true)
		{
			// The int overload of Range excludes the maximum, so 4, 5 or 6 idle animations play
			// before each action animation.
			int playTimes = UnityEngine.Random.Range(4, 7);
			int played = 0;
			float waitForTime = 0f;
			int nextAnimationIndex = 0;
			while (played < playTimes)
			{
				played++;
				_isPlaying = true;
				nextAnimationIndex = UnityEngine.Random.Range(0, _idleHeadAnimations.Length);
				for (int index = 0; index != _idleHeadAnimations.Length; index++)
				{
					if (index == nextAnimationIndex)
					{
						_idleHeadAnimations[nextAnimationIndex].Reset();
						_idleHeadAnimations[nextAnimationIndex].GetComponent<UISprite>().enabled = true;
						_idleBodyAnimations[nextAnimationIndex].Reset();
						_idleBodyAnimations[nextAnimationIndex].GetComponent<UISprite>().enabled = true;
					}
					else
					{
						_idleHeadAnimations[index].GetComponent<UISprite>().enabled = false;
						_idleBodyAnimations[index].GetComponent<UISprite>().enabled = false;
					}
				}
				for (int index2 = 0; index2 != _actionHeadAnimations.Length; index2++)
				{
					_actionHeadAnimations[index2].GetComponent<UISprite>().enabled = false;
					_actionBodyAnimations[index2].GetComponent<UISprite>().enabled = false;
				}
				// The wait is the head clip's length in seconds; for example, 12 frames at 24 fps
				// waits 0.5 seconds. The body clip's timing is not read.
				waitForTime = (float)_idleHeadAnimations[nextAnimationIndex].frames / (float)_idleHeadAnimations[nextAnimationIndex].framesPerSecond;
				yield return new WaitForSeconds(waitForTime);
				_isPlaying = false;
				if (!_playingEnabled)
				{
					if (event_KMIdleAnimationPlayer_StoppedPlaying != null)
					{
						event_KMIdleAnimationPlayer_StoppedPlaying();
					}
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
			_isPlaying = true;
			nextAnimationIndex = UnityEngine.Random.Range(0, _actionHeadAnimations.Length);
			for (int index3 = 0; index3 != _actionHeadAnimations.Length; index3++)
			{
				if (index3 == nextAnimationIndex)
				{
					_actionHeadAnimations[nextAnimationIndex].Reset();
					_actionHeadAnimations[nextAnimationIndex].GetComponent<UISprite>().enabled = true;
					_actionBodyAnimations[nextAnimationIndex].Reset();
					_actionBodyAnimations[nextAnimationIndex].GetComponent<UISprite>().enabled = true;
				}
				else
				{
					_actionHeadAnimations[index3].GetComponent<UISprite>().enabled = false;
					_actionBodyAnimations[index3].GetComponent<UISprite>().enabled = false;
				}
			}
			for (int index4 = 0; index4 != _idleHeadAnimations.Length; index4++)
			{
				_idleHeadAnimations[index4].GetComponent<UISprite>().enabled = false;
				_idleBodyAnimations[index4].GetComponent<UISprite>().enabled = false;
			}
			waitForTime = (float)_actionHeadAnimations[nextAnimationIndex].frames / (float)_actionHeadAnimations[nextAnimationIndex].framesPerSecond;
			yield return new WaitForSeconds(waitForTime);
			_isPlaying = false;
			if (!_playingEnabled)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		if (event_KMIdleAnimationPlayer_StoppedPlaying != null)
		{
			event_KMIdleAnimationPlayer_StoppedPlaying();
		}
	}
}
