/*
 * Turns a box collider into a spawn volume and acts as the static point that targets call.
 * GetRandomPosition returns a uniformly random world-space point inside the box and can also play
 * the hit sound at the spawner. TrackingCalculation plays the sound and respawns a tracking target
 * whose health has reached zero. BeginMovingTarget starts a coroutine that keeps steering a target
 * toward new random X and/or Y positions inside the bounds.
 */
using System.Collections;
using UnityEngine;

public class TargetSpawner : MonoBehaviour
{
    public static TargetSpawner instance;

    [SerializeField]
    private BoxCollider boxCollider;

    [SerializeField]
    private AudioClip hitSound;

    [Header("Tracking")]
    [SerializeField] public bool tracking;
    [SerializeField] public float trackingXspeed;
    [SerializeField] public float trackingYspeed;
    [SerializeField] public float trackingXrandomness;
    [SerializeField] public float trackingYrandomness;

    [Header("Tracking Directions")]
    [SerializeField] public bool trackingX;
    [SerializeField] public bool trackingY;

    // Define the spawning box
    [Header("Box Size")]
    [SerializeField]
    private float minX;

    [SerializeField]
    private float maxX;

    [SerializeField]
    private float minY;

    [SerializeField]
    private float maxY;

    [SerializeField]
    private float minZ;

    [SerializeField]
    private float maxZ;

    private void Awake()
    {
        // Set unconditionally, so the last spawner to wake wins; targets read it from Start, which
        // runs after Awake for objects loaded with the scene.
        instance = this;
    }

    /// <summary>
    /// Overwrites any inspector values in the bound fields; only MoveTargetSmoothly reads them.
    /// Example: center (0,1,0), position (0,0,10) and size (8,2,4) give X -4..4, Y 0..2 and Z
    /// 8..12.
    /// </summary>
    private void Start()
    {
        // The collider's local center and size are used as world offsets; the transform's rotation
        // and scale are not applied.
        Vector3 boxCenter = boxCollider.center + transform.position;
        minX = boxCenter.x - boxCollider.size.x / 2;
        maxX = boxCenter.x + boxCollider.size.x / 2;
        minY = boxCenter.y - boxCollider.size.y / 2;
        maxY = boxCenter.y + boxCollider.size.y / 2;
        minZ = boxCenter.z - boxCollider.size.z / 2;
        maxZ = boxCenter.z + boxCollider.size.z / 2;
    }
    public Vector3 GetRandomPosition(bool playSound)
    {
        if (playSound)
        {
            SoundFXManager.Instance.PlaySound(hitSound, transform, 1f);
        }
        // Calculate center and size of the box in world units
        Vector3 boxCenter = boxCollider.center + transform.position;
        // These locals shadow the fields, so the box follows the spawner's current position on
        // each call.
        float minX = boxCenter.x - boxCollider.size.x / 2;
        float maxX = boxCenter.x + boxCollider.size.x / 2;
        float minY = boxCenter.y - boxCollider.size.y / 2;
        float maxY = boxCenter.y + boxCollider.size.y / 2;
        float minZ = boxCenter.z - boxCollider.size.z / 2;
        float maxZ = boxCenter.z + boxCollider.size.z / 2;

        // Generate random values within the box bounds
        float x = Random.Range(minX, maxX);
        float y = Random.Range(minY, maxY);
        float z = Random.Range(minZ, maxZ);

        return new Vector3(x, y, z);
    }

    public void TrackingCalculation(bool playSound, int health, TrackingTarget target)
    {
        // Play hit sound effect
        if (playSound)
        {
            SoundFXManager.Instance.PlaySound(hitSound, transform, 1f);
        }

        // Health arrives already decremented: with maxHealth 10 the tenth hit gives 0, and
        // ChangePosition moves the target and refills its health.
        if (health <= 0)
        {
            target.ChangePosition(GetRandomPosition(false));
        }
    }
    public void BeginMovingTarget(TrackingTarget target)
    {

        if (!tracking)
        {
            return;
        }

        // trackingXspeed sets the speed on both axes, and each call starts a further coroutine on
        // this spawner.
        float moveSpeed = trackingXspeed;
        if (target != null)
        {
            StartCoroutine(MoveTargetSmoothly(target, moveSpeed));
        }
    }

    private IEnumerator MoveTargetSmoothly(TrackingTarget target, float moveSpeed)
    {

        if (target == null)
        {
            yield break;
        }

        while (true) // Continuous movement loop
        {
            Vector3 targetPosition = target.transform.position;

            // With neither axis flag set, the goal equals the current position, so the inner loop
            // is skipped and the coroutine only waits.
            if (trackingX)
            {
                // Randomize target position within the specified bounds
                targetPosition = new Vector3(
                    Random.Range(minX, maxX),
                    targetPosition.y,
                    targetPosition.z
                );
            }

            if (trackingY)
            {
                // Randomize target position within the specified bounds
                targetPosition = new Vector3(
                    targetPosition.x,
                    Random.Range(minY, maxY),
                    targetPosition.z
                );
            }

            // The step comes from this frame's deltaTime once per leg and is reused on every frame
            // of that leg; for example, speed 5 at 0.02 s gives 0.1 units per frame.
            float moveDistance = moveSpeed * Time.deltaTime;

            while (Vector3.Distance(targetPosition, target.transform.position) > moveDistance)
            {
                if (target == null)
                {
                    yield break;
                }
                // t = step / distance moves the target exactly one step along the line: at
                // distance 2 and step 0.1, t is 0.05, leaving a gap of 1.9. The loop stops once
                // the gap is within one step, and that last gap is not closed.
                target.transform.position = Vector3.Lerp(target.transform.position, targetPosition,
                    moveDistance / Vector3.Distance(targetPosition, target.transform.position));
                yield return null; // Wait for the next frame
            }
            yield return new WaitForSeconds(0.1f); // Small pause before moving again
        }
    }
}
