using UnityEngine;




/// <summary>
/// Keeps the particle start size proportional to scale_target's X scale.
/// </summary>
public class ParticleScaler : MonoBehaviour {
	
	
	public GameObject scale_target;
	
	
	
	private float base_particle_size;
	private float last_scale = 1.0f;
	
	// Use this for initialization
	void Start () {
		
		base_particle_size = particleSystem.startSize;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		float object_scale = scale_target.transform.localScale.x;
		// The size is reassigned only when the scale changes. It is always relative to the size
		// read at Start, so changes never compound.
		if( last_scale != object_scale )
		{
			particleSystem.startSize = base_particle_size * object_scale;
			last_scale = object_scale;
		}
		
	}
}
