/*
 * Starts the object's default animation clip at a random time within its length, so that copies of
 * the object do not play in step.
 */
using UnityEngine;

public class RandomAnimationOffset : MonoBehaviour {
	
	
	
	// Use this for initialization
	void Start () {
		
		string animation_name = animation.clip.name;
		float len = animation.clip.length;
		float offset = UnityEngine.Random.Range(0.0f,len);
		animation[animation_name].time = offset;
		animation.Play();
		
		
	}
}
