/*
 * Plays the sound group at full volume when an object with the matching tag enters.
 * trigger_not_collision chooses whether trigger entries or collision entries count, never both.
 */
using UnityEngine;

public class TagSensitiveSoundTrigger : MonoBehaviour {

    public string tag_sensitivity;
    public string sound_group;
    public bool trigger_not_collision;

    void OnCollisionEnter( Collision col)
    {
        if (!trigger_not_collision && col.gameObject.tag == tag_sensitivity)
        {
            MasterAudio.PlaySoundAndForget(sound_group, 1.0f);
        }
    }

    void OnTriggerEnter(Collider other )
    {
        if (trigger_not_collision && other.gameObject.tag == tag_sensitivity)
        {
            MasterAudio.PlaySoundAndForget(sound_group, 1.0f);
        }
    }
	
}
