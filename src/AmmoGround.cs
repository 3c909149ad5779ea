/*
 * Ammo pickup: when an object tagged Player touches it, it adds Ammo to that type's stock,
 * refreshes the ammo UI, plays a sound, shows a floating "+N" label and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class AmmoGround : Collidable
{
    [SerializeField] private int Ammo;
    [SerializeField] private AmmoType Ammotype;
    Ammo Ammos;
    private AudioSource AU;
    [SerializeField] private AudioClip TakeSound;
    [SerializeField] private GameObject TextObject;
    public Color TextObjectColor;
    protected override void Start()
    {
        base.Start();
        Ammos = FindObjectOfType<Ammo>();
        // The sound plays on the Ammo object's AudioSource, so it still finishes after this pickup
        // is destroyed.
        AU = Ammos.GetComponent<AudioSource>();
    }
    protected override void OnCollide(Collider2D coll)
    {
        if (coll.tag == "Player")
        {
            // The enum's integer value indexes Ammos.Ammos, so the enum order must match the array
            // order.
            Ammos.Ammos[(int)Ammotype].AmmoAmount = Ammos.Ammos[(int)Ammotype].AmmoAmount + Ammo;
            FindObjectOfType<AmmoUI>().ShowAllAmmoInfo(Ammos.Ammos[(int)Ammotype]);
            AU.PlayOneShot(TakeSound);
            GameObject text = Instantiate(TextObject, transform.position, Quaternion.identity);
            text.transform.parent = GameObject.FindGameObjectWithTag("WorldCanvas").transform;
            // The prefab needs an Image as child 0 and a TextMeshProUGUI as child 1.
            text.transform.GetChild(0).GetComponent<Image>().sprite = Ammos.Ammos[(int)Ammotype].AmmoSprite;
            text.transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text = "+" + Ammo;
            text.transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().color = TextObjectColor;
            Destroy(gameObject);
        }
    }
}
