/*
 * Builds a row of stair objects under this object, one unit apart along x, clearing the previous
 * row first.
 */
using UnityEngine;

public class DungeonComleteStairs : MonoBehaviour
{
    [SerializeField] private GameObject StairPrefab;

    /// <summary>
    /// Replaces the last run's stairs with level * 3 + floor steps.
    /// </summary>
    public void CreateStairs(int level, int floor)
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        // For example, level 2 and floor 1 give 2 * 3 + 1 = 7 stairs at x offsets 0 to 6.
        for (int i = 0; i < level * 3 + floor; i++)
        {
            GameObject stair = Instantiate(StairPrefab, transform.position + new Vector3(i, 0, 0), Quaternion.identity);
            stair.transform.SetParent(transform);
        }
    }
}
