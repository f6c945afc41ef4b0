/*
 * Fires one shot per fresh left click, once the round has started and the cooldown is over, by
 * casting a ray through the viewport centre. Hitting a Target counts a hit and relocates it;
 * hitting anything else, or nothing, counts a miss. Further shots are then blocked for
 * semiAutoCooldown seconds.
 */
using System.Collections;
using UnityEngine;

public class PlayerTrainingState : PlayerBaseState
{
    public override void EnterState(PlayerStateManager player)
    {
    }

    public override void ExitState(PlayerStateManager player)
    {
    }

    public override void UpdateState(PlayerStateManager player)
    {
        // GetMouseButtonDown is true only in the frame of the press, so holding the button fires a
        // single shot.
        if (Input.GetMouseButtonDown(0) && player.started && !player.onCooldown)
        {
            player.StartCoroutine(Fire(player));
        }
    }
    public override void FixedUpdateState(PlayerStateManager player)
    {
    }

    private IEnumerator Fire(PlayerStateManager player)
    {
        // Create a ray from the center of the viewport (crosshair)
        if (Physics.Raycast(player.cam.ViewportPointToRay(new Vector3(0.5f, 0.5f)), out RaycastHit hitInfo))
        {
            Target hitTarget = hitInfo.collider.GetComponent<Target>();
            if (hitTarget != null)
            {
                hitTarget.Hit();
                player.sceneController.hits++;
            }
            else
            {
                player.sceneController.misses++;
            }

        } else
        {
            player.sceneController.misses++;
        }
        // Statistics are refreshed before the wait, so the shown counts change with the shot and
        // not when the cooldown ends.
        player.sceneController.UpdateStatistics();
        player.onCooldown = true;
        yield return new WaitForSeconds(player.semiAutoCooldown);
        player.onCooldown = false;
    }
}
