/*
 * Holds ammo entries on a Unity component, each with a name, count, sprite and type, plus a plain
 * Damage record of origin, amount and push force.
 */
using UnityEngine;



public class Ammo : MonoBehaviour
{
    public ammotype[] Ammos;
}


[System.Serializable]
public class ammotype
{
    public string AmmoName;
    public int AmmoAmount;
    public Sprite AmmoSprite;
    public AmmoType ammoType;
}


public class Damage
{
    public Vector3 origin;
    public float damageAmount;
    public float pushForce;
}
