/*
 * Declares a Unity component holding a private static instance slot.
 */
using UnityEngine;

public class
	KMTwitterFeeder : MonoBehaviour
{

		private static KMTwitterFeeder
				_instance = null;
}
