using UnityEngine;

public class PlayerController : Fighter
{
    /// <summary>
    /// The player's death ends the run.
    /// </summary>
    protected override void Death()
    {
        FindObjectOfType<GameOverLogic>().GameOver();
    }
}
