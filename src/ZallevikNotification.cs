/*
 * Component exposing a static local-notification call taking delay, action and body text.
 */
using UnityEngine;

public class ZallevikNotification : MonoBehaviour {
	
    public static void AddLocalNotification(int delay, string actionText, string bodyText)
    {
    }
}
