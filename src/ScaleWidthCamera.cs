/*
 * Sets the orthographic size so that the screen width always shows targetWidth pixels at
 * pixelsToUnits pixels per unit.
 */
using UnityEngine;

public class ScaleWidthCamera : MonoBehaviour
{
    private Camera m_Camera;
    public int targetWidth = 640;
    public float pixelsToUnits = 100;

    private void Awake()
    {
		m_Camera = GetComponent<Camera>();
        // calculate unitsize from WidthRatio
        int height = Mathf.RoundToInt( (float)targetWidth / Screen.width * Screen.height );
        
        m_Camera.orthographicSize = ( height / pixelsToUnits / 2);
    }
    
}
