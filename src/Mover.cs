/*
 * Movement layer between Fighter and the enemies. UpdateMotor steps toward a target position at
 * Speed, or slides along any remaining knockback instead, and then turns the sprite to face the
 * target.
 */
using UnityEngine;

public abstract class Mover : Fighter
{
    public Rigidbody2D rb;
    public Vector2 moveDelta;
    public bool FlipX = true;
    protected Vector2 NormalScale;
    private Vector2 position;

    protected override void Start() 
    {
        base.Start();
        rb = GetComponent<Rigidbody2D>();
        NormalScale = transform.localScale;
    }

    /// <summary>
    /// input is a world position, not a delta, and MoveTowards heads straight to it. Each call also
    /// decays knockback, e.g. a rate of 0.15 turns (1,0) into (0.85,0), which still exceeds 0.06,
    /// so the step goes toward position plus push instead.
    /// </summary>
    protected virtual void UpdateMotor(Vector2 input) 
    {
        moveDelta = new Vector2(input.x, input.y);
        pushDirection = Vector2.Lerp (pushDirection, Vector2.zero, pushRecoverySpeed);

        // Normal walking resumes once both axes of the push drop below 0.06.
        if (pushDirection.x < 0.06f && pushDirection.x > -0.06f && pushDirection.y < 0.06f && pushDirection.y > -0.06f)
        {
            transform.position = Vector2.MoveTowards(transform.position, moveDelta, Speed * Time.deltaTime);
        }
        else
        {
            position = new Vector2(transform.position.x, transform.position.y) + pushDirection;
            transform.position = Vector2.MoveTowards (transform.position, position, Speed * Time.deltaTime);
        }

        // Facing changes only when both x and y differ from the target, so a target exactly level
        // with or straight above the mover leaves the sprite as it is.
        if (transform.position.x != input.x && transform.position.y != input.y)
        {
            if (this.transform.position.x < input.x)
            {
                if (FlipX)
                {
                    this.transform.localScale = new Vector2(-NormalScale.x, NormalScale.y);
                }
                else
                {
                    this.transform.localScale = new Vector2(NormalScale.x, NormalScale.y);
                }
            }
            else
            {
                if (FlipX)
                {
                    this.transform.localScale = new Vector2(NormalScale.x, NormalScale.y);
                }
                else
                {
                    this.transform.localScale = new Vector2(-NormalScale.x, NormalScale.y);
                }
            }
        }
    }
}
