using UnityEngine;

public class PlayerController : Fighter
{
    /// <summary>
    /// Walks by the axes at Speed; the knockback in pushDirection moves the player too and eases
    /// off by pushRecoverySpeed each step, as Mover's does for enemies.
    /// </summary>
    private void FixedUpdate()
    {
        Vector2 input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        pushDirection = Vector2.Lerp(pushDirection, Vector2.zero, pushRecoverySpeed);
        transform.position += (Vector3)((input * Speed + pushDirection) * Time.deltaTime);
    }

    /// <summary>
    /// The player's death ends the run.
    /// </summary>
    protected override void Death()
    {
        FindObjectOfType<GameOverLogic>().GameOver();
    }
}
