/*
 * Wraps KMMiniJSON as extension methods that encode a Hashtable or a string dictionary and decode
 * text; the as casts give null when the decoded value has another type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class MiniJsonExtensions
{
	public static string toJson( this Hashtable obj )
	{
		return KMMiniJSON.jsonEncode( obj );
	}

	public static string toJson( this Dictionary<string,string> obj )
	{
		return KMMiniJSON.jsonEncode( obj );
	}

	public static ArrayList arrayListFromJson( this string json )
	{
		return KMMiniJSON.jsonDecode( json ) as ArrayList;
	}

	public static Hashtable hashtableFromJson( this string json )
	{
		return KMMiniJSON.jsonDecode( json ) as Hashtable;
	}
}
