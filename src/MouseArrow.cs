using UnityEngine;

public class MouseArrow : MonoBehaviour
{
    // Start is called before the first frame update
    Camera maincamera;
    public int OffsetY;
    void Start()
    {
        maincamera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        // The offset is measured in screen pixels between the cursor and this object's screen
        // position.
        Vector3 mousePosition = Input.mousePosition - maincamera.WorldToScreenPoint(transform.position);
        // OffsetY moves the aim point up or down by that many pixels before the angle is taken.
        float angle = Mathf.Atan2(mousePosition.y+OffsetY, mousePosition.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
