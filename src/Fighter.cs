/*
 * Shared health and knockback core. ReciveDamage ignores hits inside the immunity window,
 * subtracts the damage, and sets a push away from the damage origin that Mover later decays. It
 * also shows a floating red number and calls the Death hook when health reaches zero.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Fighter : MonoBehaviour
{
    [Header("Stats")]
    public float hitpoint = 10;
    public float maxHitpoint = 10;
    public float pushRecoverySpeed = 0.15f;
    public float Speed = 0.5f;

    public float immuneTime = 0.5f;
    protected float lastImmune;
    protected Vector2 pushDirection;

    // Cach
    protected Animator anim;

    [Header("UI")]
    public GameObject TextObject;

    protected virtual void Start()
    {
        anim = GetComponent<Animator>();
        // Starting the window at spawn makes the fighter immune for its first immuneTime seconds.
        lastImmune = Time.time;
        hitpoint = maxHitpoint;
    }

    public virtual void ReciveDamage(Damage dmg)
    {
        if (Time.time - lastImmune > immuneTime)
        {
            lastImmune = Time.time;
            hitpoint -= dmg.damageAmount;
			// The push grows with distance from the origin, e.g. 2 units away with pushForce 0.5
			// gives a push of 1 unit.
			pushDirection = ((transform.position - dmg.origin) * dmg.pushForce);

            CreateDamageNumber(dmg.damageAmount);
            if (hitpoint <= 0)
            {
                hitpoint = 0;
                Death();
            }
        }
    }

    private void CreateDamageNumber(float damage)
    {
        GameObject text = Instantiate(this.TextObject, transform.position, Quaternion.identity);
        text.transform.SetParent(GameObject.FindGameObjectWithTag("WorldCanvas").transform);
        // Child 0 is hidden, and child 1 shows the amount with one decimal, e.g. 3 as "3.0".
        text.transform.GetChild(0).gameObject.SetActive(false);
        text.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = damage.ToString("0.0");
        text.transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.red;
    }

    protected virtual void Death()
    {

    }
}
