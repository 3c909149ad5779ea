/*
 * Places heal or weapon boxes in a room when it starts. SpawnBox makes MaxBox rolls against
 * SpawnChance out of 100 and, on a hit, picks heal or weapon at even odds. InstatiateBox swaps a
 * random placeholder, taken from the children of the room's fourth child's second child, for the
 * chosen prefab, copying its position and scale.
 */
using UnityEngine;

public class ArnamentRoomSpawner : MonoBehaviour {
    [SerializeField] GameObject WeaponBox;
    [SerializeField] GameObject HealBox;

    [SerializeField] int SpawnChance = 10;
    [SerializeField] int MaxBox = 4;

    void Start() {
        SpawnBox();
    }

    void SpawnBox() {
        //- Spawn box
        int i = 0;
        // Each pass advances i exactly once, whether or not a box is placed, so MaxBox counts
        // attempts rather than boxes: with SpawnChance 10 and MaxBox 4 there are four separate 10%
        // rolls.
        while (i < MaxBox) {
            var check = false;
            if (Random.Range(0, 100) < SpawnChance) {
                var rand = Random.Range(0, 2);
                if (rand == 0) {
                    if (InstatiateBox(HealBox)) {
                        i++;
                        check = true;
                    };
                }
                else if (rand == 1) {
                    if (InstatiateBox(WeaponBox)) {
                        i++;
                        check = true;
                    };
                }
            }
            if (!check) {
                i++;
            }
        }
    }

    bool InstatiateBox(GameObject prefab) {
        int rand = Random.Range(0, transform.GetChild(3).GetChild(1).childCount - 1);
        var placedBox = transform.GetChild(3).GetChild(1).GetChild(rand).GetComponent<ArmamentBox>();
        // Boxes are parented into the same container as the placeholders, so the pick can land on
        // a box already placed; the attempt then fails instead of stacking a second box there.
        if (placedBox) {
            return false;
        }

        GameObject box = Instantiate(prefab, transform.GetChild(3).GetChild(1).GetChild(rand).transform.position, Quaternion.identity);
        box.transform.SetParent(transform.GetChild(3).GetChild(1).transform);
        box.transform.localScale = transform.GetChild(3).GetChild(1).GetChild(rand).transform.localScale;
        // The placeholder is replaced by the box, which takes its position and scale. Destroy waits
        // for the end of the frame, so the placeholder leaves the slots now and is not picked again.
        Destroy(transform.GetChild(3).GetChild(1).GetChild(rand).gameObject);
        transform.GetChild(3).GetChild(1).GetChild(rand).SetParent(null);

        return true;
    }
}
