using UnityEngine;

public class AnimPlayer : MonoBehaviour
{
    private Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        // SetTrigger and ResetTrigger need Start to have run; anim is null before.
        anim = this.GetComponent<Animator>();
    }

    public void SetTrigger(string animName)
    {
        anim.SetTrigger(animName);
    }

    public void ResetTrigger(string animName)
    {
        anim.ResetTrigger(animName);
    }
}
