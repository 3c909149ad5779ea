using UnityEngine;

/// <summary>
/// Marks the armament room's boxes; ArnamentRoomSpawner checks slots for it.
/// </summary>
public class ArmamentBox : Box
{
}
