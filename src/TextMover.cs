/*
 * Moves the object by the first touch's per-frame drag distance, scaled by speed and frame time.
 */
using UnityEngine;

public class TextMover : MonoBehaviour
{
    [SerializeField]
    float speed = 30f;

    void Update()
    {
        GetMobile(out float h, out float v);
        transform.position += new Vector3(h,v) * speed * Time.deltaTime;
    }

    void GetMobile(out float h, out float v)
    {
        // Movement happens only in the Moved phase. Any other phase, or no touch, gives zero.
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if(touch.phase == TouchPhase.Moved)
            {
                var deltaPosition = Input.GetTouch(0).deltaPosition;
                h = deltaPosition.x; v = deltaPosition.y;
                return;
            }
        }
        h = v = 0;
    }

    void GetDesktop(out float h, out float v)
    {
        h = Input.GetAxis("Horizontal");
        v = Input.GetAxis("Vertical");
    }
}
