/*
 * Turns mouse movement into first-person view rotation. Pitch is applied to this transform and yaw
 * to the character body. Input is smoothed by easing a per-frame delta toward the raw delta, and
 * the accumulated angles are kept between calls.
 */
using UnityEngine;

public class FirstPersonLook : MonoBehaviour
{
    public float sensitivity = 2;
    public float smoothing = 1.5f;
    [SerializeField]
    Transform character;
    Vector2 velocity;
    Vector2 frameVelocity;


    void Reset()
    {
        // Runs when the component is added or reset in the editor, and picks the nearest parent
        // that has a FirstPersonMovement.
        character = GetComponentInParent<FirstPersonMovement>().transform;
    }


    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }


    void Update()
    {
        var mouseDelta = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
        var rawFrameVelocity = Vector2.Scale(mouseDelta, Vector2.one * sensitivity);
        // With smoothing 1.5, each frame moves two thirds of the way toward the raw delta, so
        // larger values give a softer response.
        frameVelocity = Vector2.Lerp(frameVelocity, rawFrameVelocity, 1 / smoothing);
        velocity += frameVelocity;
        // Pitch is held to plus or minus 90 degrees, so looking up or down cannot flip past
        // vertical.
        velocity.y = Mathf.Clamp(velocity.y, -90, 90);
        transform.localRotation = Quaternion.AngleAxis(-velocity.y, Vector3.right);
        character.localRotation = Quaternion.AngleAxis(velocity.x, Vector3.up);
    }
}
