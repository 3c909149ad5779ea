/*
 * Moves the Player-tagged object to TeleportPoint's position when Teleporting is called.
 */
using UnityEngine;

public class PlayerTeleport : MonoBehaviour
{
    [SerializeField] private Transform TeleportPoint;

    public void Teleporting()
    {
        GameObject.FindGameObjectWithTag("Player").transform.position = TeleportPoint.position;
    }
}
