/*
 * Maps the mouse scroll wheel onto the camera's field of view. The scroll input builds up a 0 to 1
 * zoom amount, which blends between the default and the zoomed field of view.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Zoom : MonoBehaviour
{
    public float defaultFOV = 60.0f;
    public float maxZoomFOV = 15.0f;
    public float sensitivity = 1.0f;
    Camera camera;
    [Range(0, 1)]
    public float currentZoom = 0.0f;


    void Awake()
    {
        camera = GetComponent<Camera> ();
        if (camera) {
            // The camera's own field of view at load replaces the inspector value as the fully
            // zoomed-out angle.
            defaultFOV = camera.fieldOfView;
        }
    }


    // Handle zooming in and out of the scene
    void Update()
    {
        currentZoom += Input.mouseScrollDelta.y * sensitivity * 0.05f;
        currentZoom = Mathf.Clamp01 (currentZoom);
        // At half zoom with the defaults, the field of view is 60 plus half of (15 minus 60),
        // which is 37.5 degrees.
        camera.fieldOfView = Mathf.Lerp(defaultFOV, maxZoomFOV, currentZoom);
    }
}
