/*
 * Plays a shutter sound on ReloadAU TimeToShutter seconds after each shot that leaves rounds in
 * the magazine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RifleGun : Weapon
{
    [SerializeField] private AudioClip shutterSound;
    [SerializeField] private float TimeToShutter;

    protected override void Shoot()
    {
        base.Shoot();
        if(ammo != 0)
            StartCoroutine(WaitToShutter());
    }
    
    IEnumerator WaitToShutter()
    {
        yield return new WaitForSeconds(TimeToShutter);
        ReloadAU.PlayOneShot(shutterSound);
    }
}
