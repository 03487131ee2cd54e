/*
 * Lets the player collect a world item by holding the left mouse button within range for a set
 * time, then adds it to the player's inventory. Update tracks distance and hold time, and Collect
 * marks the item as taken. Collect either starts the assigned minigame or goes straight to
 * OnMinigameComplete. That completion step shows the message, adds the inventory entry,
 * deactivates the object, and schedules the panel hide and the destruction.
 */
using UnityEngine;
using TMPro;
using Ilumisoft.RadarSystem;
using UnityEngine.InputSystem;

public class Collectible : MonoBehaviour
{
    [Header("Collectible Settings")]
    [TextArea(2, 5)]
    public string collectibleText = "You found an item!";
    public string itemName = "Gold Nugget";
    public int itemQuantity = 1;
    public int itemSellPrice = 10;

    [Header("Interaction Settings")]
    public float interactionRange = 3f;
    public float requiredHoldTime = 2f;

    [Header("Radar Tier for Detection")]
    [Tooltip("Collectible only visible to radars with radarTier >= this value.")]
    public int radarTier = 1;

    public AudioClip peacefulSound;
    public AudioSource audioSource;

    [Header("UI References")]
    public GameObject panel;
    public TextMeshProUGUI messageText;

    private Transform player;
    /// <summary>
    /// Set once Collect runs, so Update stops all hold handling and the item cannot be collected
    /// twice.
    /// </summary>
    private bool collected = false;

    [Header("Inventory Reference")]
    public PlayerInventory playerInventory;

    [Header("Minigame Reference")]
    public CollectibleMinigame minigame;
    public Sprite collectibleSprite;

    private Locatable locatable;
    private bool isHolding = false;
    /// <summary>
    /// Seconds of continuous hold so far, summed from frame deltas and reset whenever the button is
    /// released or the player leaves range.
    /// </summary>
    private float holdTime = 0f;

    void Start()
    {
        // The player reference is null when no object is tagged Player, and Update then does
        // nothing for the life of this object.
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        player = playerObj != null ? playerObj.transform : null;

        if (panel != null)
            panel.SetActive(false);

        if (panel == null)
            Debug.LogWarning($"{name}: No panel assigned!");
        if (messageText == null)
            Debug.LogWarning($"{name}: No TextMeshProUGUI assigned!");
        if (playerInventory == null)
            Debug.LogWarning($"{name}: No PlayerInventory assigned!");
        if (minigame == null)
            Debug.LogWarning($"{name}: No CollectibleMinigame assigned!");

        // Fetched here only to warn when missing; radar visibility is toggled on this component by
        // another script.
        locatable = GetComponent<Locatable>();
        if (locatable == null)
            Debug.LogWarning($"{name}: No Locatable component found!");
    }

    void Update()
    {
        if (player == null || collected) return;

        if (Vector3.Distance(transform.position, player.position) <= interactionRange)
        {
            // Mouse pressed
            if (Mouse.current != null && Mouse.current.leftButton.isPressed)
            {
                // The isPlaying check keeps the loop from restarting every frame while the button
                // stays held.
                if (audioSource != null && peacefulSound != null && !audioSource.isPlaying)
                {
                    audioSource.clip = peacefulSound;
                    audioSource.loop = true;
                    audioSource.Play();
                }

                if (!isHolding)
                {
                    isHolding = true;
                }

                // With requiredHoldTime 2 at 60 frames per second, Collect fires after about 120
                // held frames.
                holdTime += Time.deltaTime;

                if (holdTime >= requiredHoldTime)
                {
                    Collect();
                }
            }
            else
            {
                if (isHolding)
                {
                    isHolding = false;
                    holdTime = 0f;

                    if (audioSource != null && audioSource.isPlaying)
                    {
                        audioSource.Stop();
                    }
                }
            }
        }
        else
        {
    // Leaving range cancels an unfinished hold just as a release does, and also hides any panel
    // left open.
    if (isHolding || holdTime > 0)
    {
        // Cancel the hold: stop audio, reset timer
        isHolding = false;
        holdTime = 0f;
        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    if (panel != null && panel.activeSelf)
    {
        panel.SetActive(false);
    }
        }
    }

    void Collect()
    {
        collected = true;

        if (minigame != null)
        {
            // The minigame is handed OnMinigameComplete as its callback, so the reward is only
            // granted once the minigame calls back.
            minigame.StartMinigame(collectibleSprite, OnMinigameComplete);
        }
        else
        {
            OnMinigameComplete();
        }
    }

    void OnMinigameComplete()
    {
        if (messageText != null && panel != null)
        {
            messageText.text = collectibleText;
            panel.SetActive(true);
        }

        if (playerInventory != null)
        {
            playerInventory.AddItem(itemName, itemQuantity, itemSellPrice);
            Debug.Log($"{name}: Added {itemQuantity}x {itemName} to inventory!");
        }

        // HidePanel runs at 2 seconds and DestroySelf at 2.1 seconds, so the panel is hidden
        // before the object is destroyed.
        gameObject.SetActive(false);
        Invoke(nameof(HidePanel), 2f);
        Invoke(nameof(DestroySelf), 2.1f);
    }

    void HidePanel()
    {
        if (panel != null)
        {
            panel.SetActive(false);
            // The cursor is locked and hidden again only when a panel exists.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }
}
