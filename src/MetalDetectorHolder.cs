/*
 * Puts a metal detector model in the character's right hand at start and drives the holding
 * animation and a looping scan sound from the left mouse button. Start finds the Animator and
 * attaches the detector. Update sets the HoldingDetector animator bool every frame and compares
 * against the previous frame's state in wasHolding, so audio starts or stops only on the press and
 * release edges.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MetalDetectorHolder : MonoBehaviour
{
    [Header("Metal Detector Settings")]
    [Tooltip("The metal detector prefab or model to hold")]
    public GameObject metalDetectorPrefab;

    [Header("Hand Bone Settings")]
    [Tooltip("Name of the right hand bone (e.g., mixamorig:RightHand, RightHand, etc.)")]
    public string rightHandBoneName = "mixamorig:RightHand";

    [Header("Position/Rotation Adjustments")]
    public Vector3 positionOffset = Vector3.zero;
    public Vector3 rotationOffset = Vector3.zero;
    public Vector3 scaleOverride = Vector3.one;

    [Header("Scanning Audio")]
    public AudioSource audioSource;
    public AudioClip scanningSound;

    private GameObject spawnedDetector;
    private Animator animator;
    private bool wasHolding = false;

    void Start()
    {
        animator = GetComponent<Animator>();

        if (animator == null)
        {
            Debug.LogError("MetalDetectorHolder: No Animator found on player!");
        }

        // Attaching after the Animator lookup matters, because AttachMetalDetector returns early
        // when no Animator is present.
        AttachMetalDetector();
    }

    void Update()
    {
        bool isHolding = Mouse.current != null && Mouse.current.leftButton.isPressed;

        if (animator != null)
        {
            animator.SetBool("HoldingDetector", isHolding);
        }

        // Play scan sound when left mouse is held
        if (isHolding && !wasHolding)
        {
            if (audioSource != null && scanningSound != null)
            {
                audioSource.clip = scanningSound;
                audioSource.loop = true;
                // The scan clip replaces whatever clip the source held and loops until release.
                audioSource.Play();
            }
        }
        else if (!isHolding && wasHolding)
        {
            if (audioSource != null && audioSource.isPlaying)
            {
                audioSource.Stop();
            }
        }

        wasHolding = isHolding;
    }

    void AttachMetalDetector()
    {
        if (metalDetectorPrefab == null)
        {
            Debug.LogError("MetalDetectorHolder: No metal detector prefab assigned!");
            return;
        }

        if (animator == null)
        {
            return;
        }

        // Humanoid bone lookup is tried first; the name search is the fallback for rigs where it
        // yields no transform.
        Transform rightHand = animator.GetBoneTransform(HumanBodyBones.RightHand);

        if (rightHand == null)
        {
            rightHand = FindBoneByName(transform, rightHandBoneName);
        }

        if (rightHand == null)
        {
            Debug.LogError($"MetalDetectorHolder: Could not find right hand bone '{rightHandBoneName}'!");
            return;
        }

        // Parenting to the hand makes the offsets below local to the bone, so the detector follows
        // the hand's animation.
        spawnedDetector = Instantiate(metalDetectorPrefab, rightHand);
        spawnedDetector.transform.localPosition = positionOffset;
        spawnedDetector.transform.localRotation = Quaternion.Euler(rotationOffset);
        spawnedDetector.transform.localScale = scaleOverride;

        Debug.Log($"Metal detector attached to {rightHand.name}");
    }

    Transform FindBoneByName(Transform parent, string name)
    {
        // Depth-first search that checks the node itself before its children, returning the first
        // exact name match or null.
        if (parent.name == name)
            return parent;

        foreach (Transform child in parent)
        {
            Transform found = FindBoneByName(child, name);
            if (found != null)
                return found;
        }

        return null;
    }
}
