/*
 * Drops a falling sprite down the left side of the view over and over. On enable it picks a
 * sprite, a downward speed and a start point above the camera's top edge, and Update moves it each
 * frame. When it falls more than one unit below the view, or below y -5, it shakes the camera if
 * cameraShake is positive and starts again from the top.
 */
using UnityEngine;

public class SideDropObject : MonoBehaviour {

    public Sprite[] spriteArray;
    public SpriteRenderer spriterenderer;

    public float minSpeed = 5f;
    public float maxSpeed = 7f;
    public float cameraShake = 0.2f;

    Vector3 m_Speed = Vector3.zero;

    public float minHeight = 1f;
    public float maxHeight = 3f;
    public float minPositionX = -3f;
    public float maxPositionX = -2.22f;

    public void OnEnable()
    {
        Reset();
    }

    void Reset()
    {
        spriterenderer.sprite = spriteArray[Random.Range(0, spriteArray.Length)];
        // The speed is negated so the object falls, at 5 to 7 units per second with the defaults.
        m_Speed.y = -Random.Range(minSpeed, maxSpeed);
        transform.position = new Vector3(
            Random.Range(minPositionX, maxPositionX),
            SceneSingleton<CameraManager>.Instance.GetCameraViewMaxRect().y + Random.Range(minHeight, maxHeight),
            0f);
        // Starts on the Object layer and switches to Background once it drops below y 5, so from
        // then on it is drawn behind other objects.
        spriterenderer.sortingLayerName = "Object";
    }
	
	void Update () {

        transform.position += m_Speed * Time.deltaTime;

        if (SceneSingleton<CameraManager>.Instance.GetCameraViewMinRect().y > transform.position.y + 1f
            || transform.position.y < -5f)
        {
            if (cameraShake > 0f)
            {
                SceneSingleton<CameraManager>.Instance.Shake(cameraShake);
            }
            Reset();
        }
        else if (spriterenderer.sortingLayerName != "Background")
        {
            if (transform.position.y < 5f)
            {
                spriterenderer.sortingLayerName = "Background";
            }
        }        
	}
}
