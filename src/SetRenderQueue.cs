/*
 * Gives this object's renderer, or else a child particle system's renderer, its own copy of the
 * material set to the chosen render queue. That copy is destroyed along with the component.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
	
	public int renderQueue = 4001;
	
	private Material mMat;
	
	// Use this for initialization
	void Start ()
	{
		Renderer r = renderer;
		if (r == null)
		{
			ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
			if (ps != null)
			{
				r = ps.renderer;
			}
		}
		
		if (r != null)
		{
			mMat = new Material(r.sharedMaterial);
			mMat.renderQueue = renderQueue;
			r.material = mMat;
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
