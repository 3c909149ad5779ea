using UnityEngine;

/// <summary>
/// MagazineBuff and ReloadBuff are percents; DamageBuff is added damage.
/// </summary>
public class PlayerEnhancements : MonoBehaviour
{
    public float MagazineBuff;
    public float ReloadBuff;
    public float DamageBuff;
}
