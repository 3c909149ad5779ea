/*
 * Static steering helper: if a ray to the right hits anything on the Enemy layer, it measures the
 * distance to the nearest Border straight up and straight down and returns a target 2 units away
 * from the closer one, with x set to 0. With no hit it returns the zero vector.
 */
using UnityEngine;

public class EnemyLogic : MonoBehaviour
{
    public static Vector2 CheckWalls(Transform EnemyPosition)
    {
        if (CastRightRay(EnemyPosition))
        {
            float UpRay = CastUpRay(EnemyPosition);
            float DownRay = CastDownRay(EnemyPosition);
            // Example: Border 3 above and 5 below means up is closer, so the target is 2 below;
            // equal distances choose up.
            if (UpRay < DownRay)
            {
                return new Vector2(0, EnemyPosition.position.y - 2);
            }
            else
            {
                return new Vector2(0, EnemyPosition.position.y + 2);
            }
        }
        return new Vector2();
    }
    static private bool CastRightRay(Transform EnemyPosition)
    {
        if (Physics2D.Raycast(EnemyPosition.position, Vector2.right, Mathf.Infinity, LayerMask.GetMask("Enemy")))
        {
            return true;
        }
        return false;
    }
    static private float CastUpRay(Transform EnemyPosition)
    {
        // Only the direction of the ray matters; a ray that hits no Border counts as infinitely far.
        RaycastHit2D hit = Physics2D.Raycast(EnemyPosition.position, new Vector2(0, 2), Mathf.Infinity, LayerMask.GetMask("Border"));
        return hit ? hit.distance : Mathf.Infinity;
    }
    static private float CastDownRay(Transform EnemyPosition)
    {
        RaycastHit2D hit = Physics2D.Raycast(EnemyPosition.position, new Vector2(0, -2), Mathf.Infinity, LayerMask.GetMask("Border"));
        return hit ? hit.distance : Mathf.Infinity;
    }

}
