/*
 * Counts a miss when a ball enters this trigger and recordBall allows it, sometimes with a taunt
 * sound.
 */
using UnityEngine;

public class FloorSensorBehavior : MonoBehaviour {

	private GameManagerBehavior m_game_manager;

	// Use this for initialization
	void Start () {
		m_game_manager = FindObjectOfType<GameManagerBehavior>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {
		BallBehavior bb = other.GetComponent<BallBehavior>();
		if(bb != null && bb.recordBall()){
			m_game_manager.recordMiss();
			float playfulness = Random.Range(0.0f, 1.0f);
			// Roughly one counted miss in ten plays the taunt.
			if(playfulness > 0.9f){
				MasterAudio.PlaySoundAndForget("shot_miss_ridicules", 1.0f);
			}
		}
	}
}
