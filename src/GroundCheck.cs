/*
 * Decides each frame whether this transform stands on something by casting a short downward ray.
 * It raises the Grounded event only on the frame the state changes from airborne to grounded.
 * Because of ExecuteInEditMode, the check also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundCheck : MonoBehaviour
{
    [Tooltip("Maximum distance from the ground.")]
    public float distanceThreshold = 0.15f;
    [Tooltip("Whether this transform is grounded now.")]
    public bool isGrounded = true;
    public event System.Action Grounded;

    /// <summary>
    /// The ray starts this far above the pivot, and the same amount is added to its length.
    /// </summary>
    private const float OriginOffset = 0.001f;



    private Vector3 RaycastOrigin
    {
        get { return transform.position + Vector3.up * OriginOffset; }
    }

    private float RaycastDistance
    {
        // With a threshold of 0.15, the ray is 0.151 long and starts 0.001 up, so it reaches
        // exactly 0.15 below the pivot.
        get { return distanceThreshold + OriginOffset; }
    }


    private void LateUpdate()
    {
        var newIsGrounded = Physics.Raycast (RaycastOrigin, Vector3.down, RaycastDistance);
        if (newIsGrounded && !isGrounded) {
            if (Grounded != null) {
                Grounded ();
            }
        }
        isGrounded = newIsGrounded;
    }


    private void OnDrawGizmosSelected()
    {
        // The line is white when grounded and red when airborne, and it is only visible while the
        // object is selected.
        Debug.DrawLine(RaycastOrigin, RaycastOrigin + Vector3.down * RaycastDistance, isGrounded ? Color.white : Color.red);
    }
}
