using UnityEngine;

public class SemiRifleGun : RifleGun
{
    public override void EndReload()
    {
        // Loads one round per call and stops once this round fills the magazine or the reserve is
        // empty. With a 5-round magazine and 4 loaded, this round is the last.
        if (ammo >= BuffAmmoInMagazine-1 || AllAmmo.Ammos[((int)ammoType)].AmmoAmount == 0)
        {
            Reloading = false;
            ReloadAU.pitch = 1;
            anim.speed = 1;
            anim.ResetTrigger("Reload");
        }
        if (AllAmmo.Ammos[((int)ammoType)].AmmoAmount >= 1 && ammo < BuffAmmoInMagazine)
        {
            AllAmmo.Ammos[((int)ammoType)].AmmoAmount--;
            ammo++;
        }
        UI.ShowAmmoInfo(AllAmmo.Ammos[((int)ammoType)], BuffAmmoInMagazine, ammo);
        weaponSwicher.Weapon[weaponSwicher.SelectedGun].AmmoAmount = ammo;
    }
    protected override void ShootBehavior()
    {
        // Fires only on a new press and is allowed mid-reload, which cancels the reload.
        if (Time.time - lastCooldown > Cooldown && !Player.IsBlock && Input.GetButtonDown("Fire1") && !Menu.MenuOpen)
        {
            Shoot();
            if (Reloading)
            {
                anim.ResetTrigger("Reload");
                Reloading = false;
            }
            lastCooldown = Time.time;
        }
    }


}
