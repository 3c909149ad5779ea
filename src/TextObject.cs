/*
 * Floats an object upward and destroys it after TimeToDestroy seconds, timed by a coroutine that
 * Start launches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextObject : MonoBehaviour
{

    [SerializeField] private float TimeToDestroy;
    [SerializeField] private float speed = 0.006f;
    private void Start()
    {
        StartCoroutine(StartDestroy());
    }

    private void FixedUpdate()
    {
        // The target is always one unit higher, so each physics step rises by speed: y 2 becomes
        // 2.006. Assigning a Vector2 also sets z to 0.
        transform.position = Vector2.Lerp(transform.position, new Vector2(transform.position.x, transform.position.y + 1), speed);
    }

    private IEnumerator StartDestroy()
    {
        yield return new WaitForSeconds(TimeToDestroy);
        Destroy(gameObject);
    }
}
