using UnityEngine;

public class WeaponSwich : MonoBehaviour
{
    public WeaponSlot[] Weapon;
    public int SelectedGun;
    public int ColdGunRarity;

    void Start()
    {
        SwichWeapon(SelectedGun);
    }

    void Update()
    {
        // One button changes to the next slot, round to the first.
        if (Input.GetButtonDown("Swich"))
        {
            SwichWeapon((SelectedGun + 1) % Weapon.Length);
        }
    }

    /// <summary>
    /// Activates only the slot's hands child and equips the weapon it holds.
    /// </summary>
    public void SwichWeapon(int slot)
    {
        SelectedGun = slot;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == Weapon[slot].HandsId);
        }
        Transform hands = transform.GetChild(Weapon[slot].HandsId);
        if (hands.GetComponent<Weapon>())
        {
            hands.GetComponent<Weapon>().PickUpWeapon();
        }
        else if (hands.GetComponent<ColdWeapon>())
        {
            hands.GetComponent<ColdWeapon>().TakeWeapon();
        }
    }
}

[System.Serializable]
public class WeaponSlot
{
    public int HandsId;
    public int AmmoAmount;
    public int StarRarity;
}
