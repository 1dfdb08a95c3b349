/*
 * Gives the player a fixed 100000 coins per GetFreeCoins call.
 */
using UnityEngine;

public class KMShop : MonoBehaviour
{
   public void GetFreeCoins()
   {
      KMPlayer.instance.AddCoins(100000);
   }
}
