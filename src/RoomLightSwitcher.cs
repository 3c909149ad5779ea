/*
 * Turns a room's lights off by firing LightOff on each animator under LightsSpawn, and back on by
 * resetting that trigger.
 */
using UnityEngine;

public class RoomLightSwitcher : MonoBehaviour {
    [SerializeField] Transform LightsSpawn;

    public void OffLights() {
        for (int i = 0; i < LightsSpawn.childCount; i++) {
            LightsSpawn.GetChild(i).GetComponent<Animator>().SetTrigger("LightOff");
        }
    }

    public void OnLights() {
        for (int i = 0; i < LightsSpawn.childCount; i++) {
           LightsSpawn.GetChild(i).GetComponent<Animator>().ResetTrigger("LightOff");
        }
    }
}
