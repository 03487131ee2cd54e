/*
 * Moves the camera along its own forward axis while X or Z is held, and stops once the local z
 * position passes maxZ or minZ.
 */
using UnityEngine;

public class MoveCamForward : MonoBehaviour
{
    public float maxZ = 10;
    public float minZ;
    public float speed = 1;

    private float z;

    private void FixedUpdate()
    {
        z = transform.localPosition.z;
        // The bound is tested before moving, so the position can overshoot the limit by at most
        // one step of speed times 0.01.
        if (Input.GetKey("x") && z < maxZ)
        {
            transform.Translate(new Vector3(0f, 0f, speed * 0.01f), transform); // move the camera forward
        }
        else if (Input.GetKey("z") && z > minZ)
        {
            transform.Translate(new Vector3(0f, 0f, -speed * 0.01f), transform); // move the camera backward
        }
    }
}
