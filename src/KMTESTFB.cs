/*
 * Draws a debug overlay in a 300-by-300 top-left area with large text: a button that starts a
 * Facebook login through KMSocialManager and a label showing the current login state.
 */
using UnityEngine;

public class KMTESTFB : MonoBehaviour {

    public KMTESTFB()
    {
    }
  
  void OnGUI() {
    GUI.skin.label.fontSize = 30 ;
    GUI.skin.button.fontSize = 30 ;

    GUILayout.BeginArea(new Rect(0,0,300,300));
    
    if( GUILayout.Button("connect to fb") ) {
      KMSocialManager.instance.LoginIntoFB();
    }
    
    if( KMSocialManager.instance.IsLoggedIntoFB() ) {
      GUILayout.Label("connected to FB");
    } else {
      GUILayout.Label("not connected to FB");
    }
    
    GUILayout.EndArea();
  }
}
