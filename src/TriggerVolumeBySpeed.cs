using UnityEngine;

public class TriggerVolumeBySpeed : MonoBehaviour {

    public string SoundGroup;
    public float peak_volume_speed;

    void OnCollisionEnter( Collision col )
    {
        // The speed the two objects meet at, whether or not the other one has a rigidbody.
        float speed = col.relativeVelocity.magnitude;
        
        // Volume rises with the 2.5th power of speed and is capped at 1 at peak_volume_speed. Half
        // the peak speed gives about 0.18.
        float volume = Mathf.Pow(speed / peak_volume_speed, 2.5f);
        if( volume > 1.0f )
        {
            volume = 1.0f;
        }
        volume *= MasterAudio.MasterVolumeLevel;
        MasterAudio.PlaySoundAndForget(SoundGroup, volume);
    }

}
