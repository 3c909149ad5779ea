/*
 * Slime boss with the same boss health bar handling as the mage boss, plus a timed ability loop
 * started on room entry. Every DefoultTime seconds it picks a random ability whose AbilityActive
 * flag is set, turns it on for that ability's AbilityLenght seconds, then turns it off. On death
 * it turns off the last chosen ability and hides the bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SlimeBoss : Slime
{
    [SerializeField]
    private BossAbilities abilities;

    [SerializeField]
    private Sprite BossBarSprite;
    [SerializeField]
    private Color BossBarColor;

    /// <summary>
    /// Guards AbilitiesOn so repeated OnEnterRoom calls, including the one from
    /// ShowBossBarSettings, do not start more loops.
    /// </summary>
    private bool Actived = false;
    /// <summary>
    /// Records the chosen index for Death; before any pick it is 0, so Death turns off the first
    /// ability.
    /// </summary>
    private int ActivedAbility;
    public int DefoultTime = 40;

    private Slider BossBarSlider;
    protected override void Start()
    {
        base.Start();
    }

    public override void OnEnterRoom()
    {
        base.OnEnterRoom();
        StartCoroutine(AbilitiesOn());
        BossBarSlider = GameObject.FindGameObjectWithTag("BossBar").transform.GetChild(0).GetComponent<Slider>();
        BossBarSlider.gameObject.SetActive(true);
        BossBarSlider.transform.GetChild(1).GetComponent<Image>().sprite = BossBarSprite;
        BossBarSlider.transform.GetChild(1).GetComponent<Image>().color = BossBarColor;
        ShowBossBarSettings();
    }
    public override void ReciveDamage(Damage dmg)
    {
        base.ReciveDamage(dmg);
        ShowBossBarSettings();
    }
    private void ShowBossBarSettings()
    {
        if (BossBarSlider == null)
        {
            OnEnterRoom();
        }
        BossBarSlider.maxValue = maxHitpoint;
        BossBarSlider.value = hitpoint;
    }
    private void DisableBossBar()
    {
        if (BossBarSlider != null)
        {
            BossBarSlider.gameObject.SetActive(false);
        }
    }
    private IEnumerator AbilitiesOn()
    {
        if(Actived)
        {
            yield break;
        }
        
        Actived = true;
        while (true)
        {
            
            yield return new WaitForSeconds(DefoultTime);
            int randAbility = 0;
            bool TakeAbility = false;
            // Draws again until it hits an enabled ability; with abilities 0 and 2 enabled,
            // drawing 1 is discarded and retried.
            while (!TakeAbility)
            {
                randAbility = UnityEngine.Random.Range(0, abilities.Abilities.Length);
                if (abilities.Abilities[randAbility].AbilityActive)
                {
                    ActivedAbility = randAbility;
                    abilities.Abilities[randAbility].OnAbility();
                    TakeAbility = true;
                }
            }
            // The ability stays on for AbilityLenght seconds, and the next DefoultTime wait only
            // starts after it turns off; with 40 and 10, abilities start at 40 s, 90 s, and so on.
            yield return new WaitForSeconds(abilities.Abilities[randAbility].AbilityLenght);

            abilities.Abilities[randAbility].OffAbility();
            
            
        }
    }
    protected override void Death()
    {
        base.Death();
        // For the light ability this switches room lights back on if the boss dies mid-ability.
        abilities.Abilities[ActivedAbility].OffAbility();
        DisableBossBar();
    }
}
