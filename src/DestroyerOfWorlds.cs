/*
 * Destroys its own GameObject when becomeDeath is called.
 */
using UnityEngine;

public class DestroyerOfWorlds : MonoBehaviour {


    public void becomeDeath()
    {
        Destroy(gameObject);
    }
}
