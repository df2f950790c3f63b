using UnityEngine;

public class HitSensorBehavior : MonoBehaviour {

	public GameObject particle_effect;
	public Vector3 particle_offset;
	private GameManagerBehavior m_game_manager;
	// Use this for initialization
	void Start () {
		m_game_manager = FindObjectOfType<GameManagerBehavior>();
	}
	
	void OnTriggerEnter(Collider other) {

		BallBehavior bb = other.GetComponent<BallBehavior>();
		// Retagged before recordBall, so even a ball already counted as missed gets this tag.
		other.tag = "ScoredBall";
		// Assumes only balls reach this trigger; any other collider has no BallBehavior and throws
		// here.
		if(bb.recordBall()){
			m_game_manager.recordHit();
			spawnParticleEffect();
		}
	}

	// spawns a particle effect to make it all pretty, ain't it?
	void spawnParticleEffect(){
		GameObject particles = Instantiate(particle_effect, gameObject.transform.position + particle_offset, Quaternion.identity) as GameObject;
		// Effects are cleared after five seconds.
		Destroy(particles, 5.0f);
	}
}
