/*
 * Base ability holding an enable flag, a duration and logging on/off hooks; the light variant
 * turns every RoomLightSwitcher's lights off while the ability runs and back on when it ends.
 */
using UnityEngine;

public class AbilitySettings : MonoBehaviour
{
    public bool AbilityActive;
    public int AbilityLenght;

    public virtual void OffAbility()
    {
        Debug.Log("AbilityOff");
    }
    public virtual void OnAbility()
    {
        Debug.Log("AbilityOn");
    }
}
public class lightOffAbility : AbilitySettings
{

    public override void OffAbility()
    {
        foreach (var item in FindObjectsOfType<RoomLightSwitcher>())
        {
            item.OnLights();
        }
    }
    public override void OnAbility()
    {
        foreach (var item in FindObjectsOfType<RoomLightSwitcher>())
        {
            item.OffLights();
        }
    }
}
