/*
 * Resets the practice polygon: destroys every child of this object and spawns a fresh copy of the
 * prefab at its position.
 */
using UnityEngine;

public class PolygonReload : MonoBehaviour
{
    [SerializeField] private GameObject PolygonPrefab;

    public void Reload()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        GameObject polygon = Instantiate(PolygonPrefab, transform.position, Quaternion.identity);
        polygon.transform.SetParent(transform);
    }
}
