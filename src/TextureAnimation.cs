/*
 * Scrolls the main texture of this object's material by offset units per second, so the speed does
 * not depend on frame rate; reading renderer.material gives this renderer its own material copy.
 */
using UnityEngine;

public class TextureAnimation : MonoBehaviour {
	public Vector2 offset;

	void Update () {
		var temp = renderer.material.GetTextureOffset("_MainTex");
		temp += offset * Time.deltaTime;
		renderer.material.SetTextureOffset("_MainTex", temp);		
	}
}
