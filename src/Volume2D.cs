using UnityEngine;

public class Volume2D : MonoBehaviour
{
    [SerializeField] private float MaxDistance = 10;
    private Transform Player;

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        CheckDistanceNow();
    }

    /// <summary>
    /// Full volume next to the player, silent from MaxDistance on.
    /// </summary>
    public void CheckDistanceNow()
    {
        float distance = Vector2.Distance(transform.position, Player.position);
        GetComponent<AudioSource>().volume = 1 - Mathf.Clamp01(distance / MaxDistance);
    }
}
