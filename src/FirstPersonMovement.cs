using UnityEngine;

/// <summary>
/// Marks the character that FirstPersonLook turns; it finds this in its parents.
/// </summary>
public class FirstPersonMovement : MonoBehaviour
{
}
