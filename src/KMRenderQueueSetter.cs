/*
 * Gives this object's renderer, or else its particle system's renderer, a private copy of its
 * material set to the chosen render queue, and destroys that copy along with the object.
 */
using UnityEngine;

public class KMRenderQueueSetter : MonoBehaviour
{
	public int _renderQueue = 3500;
	
	private Material mMat;
	
	void Start()
	{
		Renderer rend = renderer;
		
		if (rend == null)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			
			if (ps != null)
			{
				rend = ps.renderer;
			}
		}
		
		if (rend != null)
		{
			mMat = new Material(rend.sharedMaterial);
			mMat.renderQueue = _renderQueue;
			rend.material = mMat;
		}
	}
	
	void OnDestroy()
	{
		if (mMat != null)
		{
			Destroy(mMat);
		}
	}
}
