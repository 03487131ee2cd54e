/*
 * Lets the player drop ground markers with the right mouse button, spending one from a consumable
 * count each time. Update rate-limits clicks. TryPlaceMarker casts a ray straight down from the
 * player and spawns a tinted, scaled marker at the hit point. AddMarkers lets other code raise the
 * count, and both methods refresh the on-screen counter.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro; // Add this for TextMeshPro support

public class MarkerPlacer : MonoBehaviour
{
    [Header("Marker Settings")]
    public GameObject markerPrefab;
    public Color markerColor = new Color(0.8f, 0.2f, 0.2f, 1f);

    [Header("Placement Settings")]
    public float maxRaycastDistance = 100f;
    /// <summary>
    /// A value of -1 sets every bit, so the downward ray hits all layers unless this is changed.
    /// </summary>
    public LayerMask groundLayer = -1;
    /// <summary>
    /// A negative offset places the marker slightly below the hit surface, 0.01 units by default.
    /// </summary>
    public float groundOffset = -0.01f;
    public float markerLifetime = 10f;
    public bool autoDestroy = false;

    [Header("Consumable")]
    public int markerCount = 0; // How many markers the player has

    [Header("UI")]
    [Tooltip("Text element that displays the current marker count")]
    public TMP_Text markerCounterText; // Assign in inspector

    private Transform player;
    /// <summary>
    /// Clicks within 0.2 seconds of the last accepted one are ignored, e.g. a click at 1.15 s after
    /// one at 1.0 s does nothing.
    /// </summary>
    private float lastClickTime = 0f;
    private const float clickCooldown = 0.2f;

    void Start()
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj != null)
        {
            player = playerObj.transform;
        }

        if (markerPrefab == null)
        {
            Debug.LogError("MarkerPlacer: No marker prefab assigned!");
        }

        UpdateMarkerUI();
    }

    void Update()
    {
        // Without a tagged player found in Start, placement never happens.
        if (player == null) return;

        if (Mouse.current != null && Mouse.current.rightButton.wasPressedThisFrame)
        {
            float currentTime = Time.time;
            if (currentTime - lastClickTime >= clickCooldown)
            {
                TryPlaceMarker();
                lastClickTime = currentTime;
            }
        }
    }

    void TryPlaceMarker()
    {
        // Check if player has any markers left
        if (markerCount <= 0)
        {
            Debug.Log("No markers left! Buy more from the shop.");
            return;
        }

        if (markerPrefab == null)
        {
            Debug.LogError("Cannot place marker: No prefab assigned!");
            return;
        }

        RaycastHit hit;

        if (Physics.Raycast(player.position, Vector3.down, out hit, maxRaycastDistance, groundLayer))
        {
            Vector3 spawnPosition = hit.point + Vector3.up * groundOffset;

            GameObject marker = Instantiate(markerPrefab, spawnPosition, Quaternion.identity);
            // The name carries the local time down to milliseconds, so markers placed in different
            // milliseconds get distinct names.
            marker.name = "Marker_" + System.DateTime.Now.ToString("HHmmss_fff");
            marker.transform.localScale = Vector3.one * 0.4f;

            Renderer markerRenderer = marker.GetComponent<Renderer>();
            if (markerRenderer != null && markerRenderer.material != null)
            {
                markerRenderer.material.color = markerColor;
            }

            if (autoDestroy)
            {
                Destroy(marker, markerLifetime);
            }

            // Deduct 1 marker
            markerCount--;
            UpdateMarkerUI();

            Debug.Log($"Marker placed at {spawnPosition}. Markers left: {markerCount}");
        }
        else
        {
            Debug.LogWarning($"No ground found below player within {maxRaycastDistance} units!");
        }
    }

    // Call this from your shop script when buying markers
    public void AddMarkers(int amount)
    {
        // There is no sign check: a negative amount lowers the count, and placement is refused
        // once it reaches zero or below.
        markerCount += amount;
        UpdateMarkerUI();
        Debug.Log($"Bought {amount} marker(s). Total now: {markerCount}");
    }

    // UI: Update text counter
    void UpdateMarkerUI()
    {
        // Update TMP text counter
        if (markerCounterText != null)
        {
            markerCounterText.text = $"Markers: {markerCount}";
        }
    }
}
