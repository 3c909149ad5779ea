/*
 * Deactivates the assigned player GameObject when DisablePlayer is called.
 */
using UnityEngine;

public class PlayerActiveSwicher : MonoBehaviour
{
    [SerializeField] private GameObject Player;

    public void DisablePlayer()
    {
        Player.SetActive(false);
    }
}
