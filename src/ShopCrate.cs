/*
 * Runs a shop crate that the player, found by the Player tag, can open with E while within
 * interactionRange. Update opens the shop UI and frees the cursor. Pressing E again, or walking
 * out of range, closes it, locks the cursor and starts FloatAwayAndRespawn. That coroutine pushes
 * the crate along driftDirection while fading its material, waits respawnTime, then puts it back.
 * isFloating blocks reopening until then.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using System.Collections; // required for IEnumerator

[RequireComponent(typeof(Rigidbody))]
public class ShopCrate : MonoBehaviour
{
    public float interactionRange = 5f;
    private Transform player;
    public KeyCode interactKey = KeyCode.E;

    public GameObject shopUI;
    public AudioClip peacefulSound;
    public AudioSource audioSource;

    [Header("Floating Settings")]
    public Vector3 driftDirection = Vector3.right;
    public float floatForce = 5f;
    public float floatDuration = 3f;
    public float respawnTime = 15f;

    /// <summary>
    /// Minimum seconds between accepted E presses; lastInteractTime starts at -10 so the first
    /// press always passes.
    /// </summary>
    private float interactCooldown = 0.2f;
    private float lastInteractTime = -10f;

    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private Renderer crateRenderer;
    private Rigidbody rb;
    private bool isFloating;

    void Start()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj != null)
        {
            player = playerObj.transform;
        }

        originalPosition = transform.position;
        originalRotation = transform.rotation;
        crateRenderer = GetComponent<Renderer>();
        rb = GetComponent<Rigidbody>();
        // Normalized so floatForce alone sets the push strength; a zero vector stays zero and the
        // crate does not drift.
        driftDirection = driftDirection.normalized;
    }

    void Update()
    {
        if (player == null || shopUI == null)
            return;

        float distance = Vector3.Distance(transform.position, player.position);

        // Walking away closes an open shop and starts the float-away; once shopUI is inactive this
        // branch stops firing, so the coroutine starts once per close.
        if (distance > interactionRange && shopUI.activeSelf)
        {
            CloseAndFloatCrate();
            return;
        }

        if (distance <= interactionRange && !isFloating && Keyboard.current != null && Keyboard.current.eKey.wasPressedThisFrame)
        {
            if (Time.time - lastInteractTime > interactCooldown)
            {
                lastInteractTime = Time.time;

                if (shopUI.activeSelf)
                {
                    CloseAndFloatCrate();
                }
                else
                {
                    OpenUI();
                }
            }
        }
    }

    void OpenUI()
    {
        shopUI.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        audioSource.PlayOneShot(peacefulSound);
    }

    void CloseAndFloatCrate()
    {
        shopUI.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        audioSource.Stop();
        StartCoroutine(FloatAwayAndRespawn());
    }

    IEnumerator FloatAwayAndRespawn()
    {
        Material mat = crateRenderer.material; // create instance
        Color startColor = mat.color;
        Color targetColor = startColor;
        targetColor.a = 0f;

        float elapsed = 0f;
        isFloating = true;

        // The body turns dynamic for the drift, with motion zeroed so leftover velocity does not
        // add to the push.
        rb.isKinematic = false;
        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        // If floatDuration is zero or less, the loop is skipped and the crate only waits to respawn.
        while (elapsed < floatDuration)
        {
            // VelocityChange scaled by deltaTime adds about floatForce of velocity per second:
            // with 5 and 3 the crate reaches roughly 15 units per second, before drag and gravity.
            rb.AddForce(driftDirection * floatForce * Time.deltaTime, ForceMode.VelocityChange);

            // Fade out
            float t = elapsed / floatDuration;
            mat.color = Color.Lerp(startColor, targetColor, t);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // With the defaults the crate is away about 3 + 15 = 18 seconds before it returns.
        yield return new WaitForSeconds(respawnTime);

        // Kinematic again so the crate stays at its spawn point instead of keeping its drift
        // velocity.
        rb.isKinematic = true;
        transform.position = originalPosition;
        transform.rotation = originalRotation;

        // Reset color instantly for next display
        mat.color = startColor;
        isFloating = false;
    }
}
