/*
 * Spawns a random zombie prototype at a fixed position and rotation, then fires one of three
 * animator start triggers at random. It also plays a randomly chosen legacy animation. spawnZombie
 * reschedules itself with a random delay, forming a loop that Start begins.
 */
using UnityEngine;

public class ZombieManager : MonoBehaviour {

    public float initial_delay;
    public Vector2 time_between_zombies;
    public GameObject[] zombie_prototypes;

	// Use this for initialization
	void Start () {

        // Only the first spawn is scheduled here; each later one is scheduled at the end of
        // spawnZombie.
        Invoke("spawnZombie", initial_delay);
		
	}

    void spawnZombie()
    {
        // Returning here skips the rescheduling, which also ends the spawn loop.
        if( zombie_prototypes.Length == 0 )
        {
            Debug.Log("No Zombie Prototypes!");
            return;
        }
        // The integer Range excludes its maximum, so every index can be picked.
        int rand_index = UnityEngine.Random.Range(0, zombie_prototypes.Length);
        GameObject zombie = Instantiate(zombie_prototypes[rand_index],new Vector3(70.0f,0,0),Quaternion.Euler(new Vector3(0,-51,0))) as GameObject;
        float rand = UnityEngine.Random.Range(0.0f, 1.0f);

        if( rand < 0.333f)
        {
            // The prefab needs a child named "zombie" that has an Animator.
            zombie.transform.FindChild("zombie").GetComponent<Animator>().SetTrigger("start_1");
        }
        else if (rand < 0.666f)
        {
            zombie.transform.FindChild("zombie").GetComponent<Animator>().SetTrigger("start_2");
        }
        else
        {
            zombie.transform.FindChild("zombie").GetComponent<Animator>().SetTrigger("start_3");
        }

        Animation anim = zombie.GetComponent<Animation>();
        System.Collections.Generic.List<string> anim_names = new System.Collections.Generic.List<string>();
        foreach (AnimationState state in anim)
        {
            anim_names.Add(state.name);
        }
        int rand_offset = UnityEngine.Random.Range(0, anim_names.Count);
        anim.Play(anim_names[rand_offset]);


        // time_between_zombies.x is the shortest delay and .y the longest.
        float next_time = UnityEngine.Random.Range(time_between_zombies.x,time_between_zombies.y);
        Invoke("spawnZombie", next_time);

    }

}
