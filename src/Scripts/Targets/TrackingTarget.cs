/*
 * A moving target with health. Start places it at a random point, fills health from maxHealth and
 * asks the spawner to move it. Each Hit lowers health unless the target is invincible. The spawner
 * then plays the sound and, at zero health, calls ChangePosition, which relocates the target and
 * refills its health.
 */
using UnityEngine;

public class TrackingTarget : MonoBehaviour
{
    [SerializeField] public int maxHealth = 10;

    [SerializeField] private int health = 10;

    [SerializeField] public bool isInvincible;
    public void Start()
    {
        transform.position = TargetSpawner.instance.GetRandomPosition(false);
        health = maxHealth;
        TargetSpawner.instance.BeginMovingTarget(this);
    }
    public void Hit()
    {
        if(!isInvincible)
        {
            health--;
        }

        TargetSpawner.instance.TrackingCalculation(true,health, this);
    }
    public void ChangePosition(Vector3 position)
    {
        transform.position = position;
        health = maxHealth;
    }
}
