/// <summary>
/// Base of player states: subclasses supply EnterState, ExitState, UpdateState and
/// FixedUpdateState, each receiving the PlayerStateManager.
/// </summary>
public abstract class PlayerBaseState
{
    public abstract void EnterState(PlayerStateManager player);

    public abstract void ExitState(PlayerStateManager player);

    public abstract void UpdateState(PlayerStateManager player);

    public abstract void FixedUpdateState(PlayerStateManager player);
}
