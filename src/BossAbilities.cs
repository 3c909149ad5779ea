/*
 * Unity component holding a public array of ability settings, editable in the Inspector.
 */
using UnityEngine;

public class BossAbilities : MonoBehaviour
{
	public AbilitySettings[] Abilities;
}
