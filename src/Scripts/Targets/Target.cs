/*
 * Jumps to a random point in the spawner's box on Start, and again, with the hit sound, on each
 * Hit.
 */
using UnityEngine;

public class Target : MonoBehaviour
{  
    public void Start()
    {
        transform.position = TargetSpawner.instance.GetRandomPosition(false);
    }
    public void Hit()
    {
        transform.position = TargetSpawner.instance.GetRandomPosition(true);
    }
}
