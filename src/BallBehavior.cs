using UnityEngine;

public class BallBehavior : MonoBehaviour {
	private float m_wind_force;
	private bool m_has_collided;
	private bool m_shot_recorded;
	public Vector3 launching_position;
	private bool reclaiming;

	// Use this for initialization
	void Start () {
		m_has_collided = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Eases toward the launch point each frame; under 0.02 units it snaps there and tags the
		// ball as ready, which is the tag the touch raycast looks for.
		if(reclaiming){
			transform.position = Vector3.Lerp(transform.position, launching_position, Time.deltaTime*10f);
			float dist = (launching_position - transform.position).magnitude;
			if(dist < 0.02f){
				transform.position = launching_position;
				reclaiming = false;
				tag = "ReadyBall";
				reset();
			}
		}

	}

	public void reclaim(Vector3 launch_pos){
		launching_position = launch_pos;
		reclaiming = true;
	}

	public void reset(){
		rigidbody.constraints = RigidbodyConstraints.None;
		m_has_collided = false;
		m_shot_recorded = false;
		m_wind_force = 0.0f;
	}

	void FixedUpdate () {
		if(!m_has_collided){
			// Wind pushes only until the first bounce; after any contact the ball flies unaided.
			rigidbody.AddForce(new Vector3(m_wind_force, 0.0f, 0.0f), ForceMode.Acceleration);
		}
	}

	// catches when the ball bounces
	void OnCollisionEnter (Collision col){
		m_has_collided = true;
		if(col.gameObject.tag == "Hoop"){
			// On the hoop, depth is frozen so the ball can't pass through or leave the rim in Z.
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
		}	else	{
			rigidbody.constraints = RigidbodyConstraints.None;
		}

		Vector3 cur_velocity = rigidbody.velocity;
		// Upward bounces lose two thirds of sideways speed and a fifth of lift, damping rebounds
		// off the hoop and board.
		if(cur_velocity.y > 0){
			rigidbody.velocity = new Vector3(cur_velocity.x / 3.0f, cur_velocity.y * 0.8f, cur_velocity.z);
		}

	}


	// returns this ball's scorable/missable status, and sets state to lock further ball exits
	public bool recordBall(){
		// Kinematic balls are resting or being reclaimed and never count as a make or miss.
		if(rigidbody.isKinematic) return false;
		bool was_recorded = m_shot_recorded;
		m_shot_recorded = true;
		// True only the first time, so a ball scores or misses once even if it touches several
		// sensors.
		return(!was_recorded);
	}

	// sets the wind from the game manager
	public void setWind(float wind){
		// Scale shared with setWind callers; shootBall passes an already time-adjusted value
		// through this.
		m_wind_force = wind * 5.0f;
	}
}
