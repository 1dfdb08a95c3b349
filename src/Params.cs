/*
 * Gathers name and value pairs into a Param list and a WWWForm at the same time; getForm hands
 * back the form for posting.
 */
using System.Collections.Generic;
using UnityEngine;

public class Param
{
	public string param;
	public string valueStr;

	public Param( string _param, string _value )
	{
		param = _param;
		valueStr = _value;
	}
};

public class Params
{
	private List<Param> paramList = new List<Param>();
	private WWWForm _form = new WWWForm();

	public Params()
	{
		paramList = new List<Param>();
	}

	/// <summary>
	/// Each call logs the pair and appends it to both stores; repeated names stay separate entries.
	/// </summary>
	public void Add( string par, string val )
	{
		Debug.Log( par + " " + val );
		paramList.Add( new Param( par, val ) );
		_form.AddField( par, val );
	}

	public WWWForm getForm()
	{
		return _form;
	}
}
