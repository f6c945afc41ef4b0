/*
 * An asset that describes one training scene. It holds the target count, size and time limit, the
 * tracking speeds, randomness and axis flags, and the target health and invincibility. It also
 * holds fields for the best accuracy, hit count and rating and whether the scene was played.
 * CreateAssetMenu adds it to the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameScene", menuName = "ScriptableObjects/GameScene", order = 0)]
public class GameScene : ScriptableObject
{
    [Header("General")]
    [SerializeField] public int targetCount;
    [SerializeField] public float targetSize;
    [SerializeField] public int timeLimit;
    [SerializeField] public string sceneName;
    [SerializeField] public int highestTargetCount;
    [SerializeField] public int highestAccuracy;
    [SerializeField] public int highestRating;
    [SerializeField] public bool hasPlayed;
    public Stats stats = new Stats();

    [Header("Tracking")]
    [SerializeField] public bool tracking;
    [SerializeField] public bool isInvincible;
    [SerializeField] public float trackingXspeed;
    [SerializeField] public float trackingYspeed;
    [SerializeField] public float trackingXrandomness;
    [SerializeField] public float trackingYrandomness;

    [Header("Tracking Directions")]
    [SerializeField] public bool trackingX;
    [SerializeField] public bool trackingY;

    [SerializeField] public int maxHealth = 10;
}

/// <summary>
/// Holds the same four best-result values as GameScene's top-level fields, as a nested serializable
/// object; StatsController reads the top-level fields, not this one.
/// </summary>
[System.Serializable]
public class Stats
{
    [SerializeField] public int highestTargetCount;
    [SerializeField] public int highestAccuracy;
    [SerializeField] public int highestRating;
    [SerializeField] public bool hasPlayed;
}
