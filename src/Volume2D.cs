using UnityEngine;

public class Volume2D : MonoBehaviour
{
    [SerializeField] private float MaxDistance = 10;

    void Update()
    {
        CheckDistanceNow();
    }

    /// <summary>
    /// Full volume next to the player, silent from MaxDistance on.
    /// </summary>
    public void CheckDistanceNow()
    {
        float distance = Vector2.Distance(transform.position, GameObject.FindGameObjectWithTag("Player").transform.position);
        GetComponent<AudioSource>().volume = 1 - Mathf.Clamp01(distance / MaxDistance);
    }
}
