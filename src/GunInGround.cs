/*
 * Holds the ammo count and star rarity of a weapon lying on the ground.
 */
using UnityEngine;

public class GunInGround : MonoBehaviour
{
    public int AmmoInWeapon;
    public int StarRarity;
}
