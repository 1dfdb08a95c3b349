/*
 * Sends a login request carrying one fixed test parameter to a fixed server address and port, and
 * hands the caller's callback straight to Server.Request.
 */
using UnityEngine;

public class ConnectionManager : MonoBehaviour 
{
	private static readonly string serverURL = "http://server.example";
	private static readonly string serverPort = "3005";

	private static ConnectionManager instance = null;
	
	private static ConnectionManager Instance
	{
		get
		{
			if (instance == null) 
			{
				instance = new GameObject ("ConnectionManager").AddComponent<ConnectionManager> ();
			}
			
			return ConnectionManager.instance;
		}
	}
	
	public static void Login(Server.Callback callback)
	{
		Params parameters = new Params();

		parameters.Add("test", "test");
		
		// The URL is built from the address, a colon, the port and the login path, in that order.
		string url = serverURL + ":" + serverPort + "/login/";
		Server.Request(url, parameters, callback);
	}
}
