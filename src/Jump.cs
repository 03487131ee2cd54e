/*
 * Applies an upward force to the Rigidbody when the Jump button is pressed and the linked ground
 * check reports grounded, then raises Jumped. Without a ground check, jumping is allowed at any
 * time.
 */
using UnityEngine;

public class Jump : MonoBehaviour
{
    public float jumpStrength = 2;
    public event System.Action Jumped;
    [SerializeField]
    [Tooltip("Prevents jumping when the transform is in mid-air.")]
    GroundCheck groundCheck;
    Rigidbody rigidbody;


    void Reset()
    {
        groundCheck = GetComponentInChildren<GroundCheck>();
    }


    void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }


    void LateUpdate()
    {
        if (Input.GetButtonDown("Jump")) {
            if (!groundCheck || groundCheck.isGrounded) {
                // The force is 100 times jumpStrength, so the default of 2 pushes with 200 units,
                // in the Rigidbody's default force mode.
                rigidbody.AddForce (Vector3.up * 100 * jumpStrength);
                if (Jumped != null) {
                    Jumped ();
                }
            }
        }
    }
}
