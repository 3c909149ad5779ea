/*
 * Drives the ammo panel. ActivePanel shows the panel and fills it through ShowAmmoInfo with the
 * ammo type's sprite, its name, the magazine as "current/max" and the reserve count.
 * ShowAllAmmoInfo refreshes only the reserve image and count, and DisableInfo hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AmmoUI : MonoBehaviour
{
    [SerializeField] private GameObject AmmoInfoPanel;
    [SerializeField] private Image AmmoImage;
    [SerializeField] private TextMeshProUGUI AmmoNameText;
    [SerializeField] private TextMeshProUGUI AmmoAmountText;
    [SerializeField] private Image AllAmmoImage;
    [SerializeField] private TextMeshProUGUI AllAmmoText;
    [SerializeField] private WeaponSwich WeaponHands;

    public void ActivePanel(ammotype ammo, int MaxAmmo, int Currammo)
    {
        AmmoInfoPanel.SetActive(true);
        ShowAmmoInfo(ammo, MaxAmmo, Currammo);
    }

    public void ShowAmmoInfo(ammotype ammo, int MaxAmmo, int Currammo)
    {
        AmmoImage.sprite = ammo.AmmoSprite;
        AmmoNameText.text = ammo.AmmoName;
        // Currammo 7 with MaxAmmo 30 reads "7/30".
        AmmoAmountText.text = Currammo.ToString() + "/" + MaxAmmo.ToString();
        AllAmmoImage.sprite = ammo.AmmoSprite;
        AllAmmoText.text = ammo.AmmoAmount.ToString();
    }
    public void ShowAllAmmoInfo(ammotype ammo)
    {
        // The reserve is refreshed only when the WeaponHands child at the selected slot's HandsId
        // has a Weapon using this ammo type, so gaining another ammo kind leaves the shown reserve
        // alone.
        if (WeaponHands.transform.GetChild(WeaponHands.Weapon[WeaponHands.SelectedGun].HandsId).GetComponent<Weapon>() &&
        ammo.ammoType == WeaponHands.transform.GetChild(WeaponHands.Weapon[WeaponHands.SelectedGun].HandsId).GetComponent<Weapon>().ammoType)
        {
            AllAmmoImage.sprite = ammo.AmmoSprite;
            AllAmmoText.text = ammo.AmmoAmount.ToString();
        }
    }
    public void DisableInfo()
    {
        AmmoInfoPanel.SetActive(false);
    }
}
