using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Server : MonoBehaviour
{
	public delegate void Callback( Hashtable data );
	private static Server instance;

	static Server Instance
	{
		get {
			// Created lazily on first request; the object holds the coroutines, so all requests
			// share it, and it is kept across scene loads so a running request still calls back.
			if( instance == null )
			{
				instance = new GameObject( "Server" ).AddComponent<Server>();
				DontDestroyOnLoad( instance.gameObject );
			}

			return instance;
		}
	}

	public static void Request( string url, Params req, Callback callback )
	{
		Instance.StartCoroutine( Instance.Post( url, req, callback ) );
	}

	public static void Request( string url, Params req )
	{
		Instance.StartCoroutine( Instance.Post( url, req, null ) );
	}

	public static void Request( string url, Callback callback )
	{
		Instance.StartCoroutine( Instance.Get( url, callback ) );
	}

	public static void Request( string url )
	{
		Instance.StartCoroutine( Instance.Get( url, null ) );
	}

	IEnumerator Post( string url, Params req, Callback callback )
	{
		WWW res = new WWW( url, req.getForm() );

		float elapsedTime = 0.0f;

		// Gives up after 10 seconds of frame time; Time.deltaTime stops when the game is paused,
		// so the limit is in game time.
		while( !res.isDone )
		{
			elapsedTime += Time.deltaTime;
			if( elapsedTime >= 10.0f )
				break;

			yield return null;
		}

		// A timed-out or failed request logs and calls the callback with null, as a reply that is
		// not a JSON object does.
		if( !res.isDone || !string.IsNullOrEmpty( res.error ) )
		{
			Debug.LogError( "Load Failed: " + res.error );
			res.Dispose();
			if( callback != null )
				callback( null );
			yield break;
		}

		// A reply whose top level is not a JSON object reaches the callback as null.
		Hashtable response = KMMiniJSON.jsonDecode( res.text ) as Hashtable;
		res.Dispose();

		if( callback != null )
			callback( response );
	}

	IEnumerator Get( string url, Callback callback )
	{
		WWW res = new WWW( url );

		float elapsedTime = 0.0f;

		while( !res.isDone )
		{
			elapsedTime += Time.deltaTime;
			if( elapsedTime >= 10.0f )
				break;

			yield return null;
		}

		if( !res.isDone || !string.IsNullOrEmpty( res.error ) )
		{
			Debug.LogError( "Load Failed" );
			res.Dispose();
			if( callback != null )
				callback( null );
			yield break;
		}

		Hashtable response = KMMiniJSON.jsonDecode( res.text ) as Hashtable;
		res.Dispose();

		if( callback != null )
			callback( response );
	}

	public static string Timestamp()
	{
		// Ticks are 100 ns, so dividing by 1000 gives units of 100 µs, not milliseconds or
		// seconds.
		long timestamp = ( DateTime.UtcNow.Ticks - DateTime.Parse( "01/01/1970 00:00:00" ).Ticks ) / 1000;
		return timestamp.ToString();
	}

	//Timestamp for int, but will error on 2038 year 
	public static int intTimestamp()
	{
		long timestamp = ( DateTime.UtcNow.Ticks - DateTime.Parse( "01/01/1970 00:00:00" ).Ticks ) / 10000000;
		// Dividing by 10,000,000 gives whole seconds; the cast wraps once the count passes
		// int.MaxValue.
		return ( int )timestamp;

	}

	public static Dictionary<string,object> ConvertToDictionary( Hashtable inputData )
	{
		Dictionary<string,object> dictionary = new Dictionary<string,object>();
		foreach( DictionaryEntry kvp in inputData )
		{
			// Keys that differ but share the same ToString text throw on Add.
			dictionary.Add( kvp.Key.ToString (), kvp.Value );
		}
		return dictionary;
	}
}
