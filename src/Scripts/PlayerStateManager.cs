/*
 * Runs the player's input state machine: it starts in the training state and forwards every Update
 * to the current state, and ChangeState swaps the state and calls its EnterState. The states read
 * the camera, cooldowns, started flag and scene controller from here, and they write onCooldown.
 */
using UnityEngine;

public class PlayerStateManager : MonoBehaviour
{
    [SerializeField]
    public Camera cam;

    [SerializeField]
    public float semiAutoCooldown = 0.2f;

    [SerializeField]
    public float autoCooldown = 0.1f;

    [SerializeField]
    public SceneController sceneController;

    [SerializeField]
    public bool onCooldown;
    public bool started;

    public PlayerTrainingState trainingState = new PlayerTrainingState();
    public PlayerTrackingState trackingState = new PlayerTrackingState();

    public PlayerBaseState currentState;

    public void ChangeState(PlayerBaseState newState)
    {
        currentState = newState;
        currentState.EnterState(this);
    }
    public void Start()
    {
        currentState = trainingState;
    }

    public void Update()
    {
        currentState.UpdateState(this);
    }

}
