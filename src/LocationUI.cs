/*
 * Shows the location as one-based "level-floor" from DungeonGenerator. OnChangeLocation writes the
 * in-game label, and OnEnterMenu writes the menu label with a caller-chosen floor offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class LocationUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI GameLocationText;
    [SerializeField] private TextMeshProUGUI MenuLocationText;
    [SerializeField] private DungeonGenerator LocationInfo;

    public void OnChangeLocation()
    {
        GameLocationText.text = (LocationInfo.DungeonLevel + 1).ToString() + "-" + (LocationInfo.Floor + 1).ToString();
    }

    public void OnEnterMenu(int plus)
    {
        // DungeonLevel 0, Floor 2 and plus 1 give "1-3".
        MenuLocationText.text = (LocationInfo.DungeonLevel + 1).ToString() + "-" + (LocationInfo.Floor + plus).ToString();
    }

    private void Start()
    {
        StartCoroutine(waitLoading());
    }

    private IEnumerator waitLoading()
    {
        yield return new WaitForSeconds(0.15f);
        OnEnterMenu(1);
    }
}
