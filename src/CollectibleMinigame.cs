/*
 * Runs a brushing minigame that uncovers a collectible image beneath a dirt overlay. StartMinigame
 * resets progress and the overlay, disables the player's controller and inputs found in Awake, and
 * frees the cursor. Update turns mouse drags into progress, fading the overlay and filling the
 * bar. At requiredProgress it calls CompleteMinigame, which restores control, relocks the cursor
 * and fires the stored callback. isPlaying gates Update and is reported by IsPlaying.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using StarterAssets;

public class CollectibleMinigame : MonoBehaviour
{
    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip brushSound;
    public AudioClip nuggetFound;

    [Header("UI References")]
    public GameObject minigamePanel;
    public Image dirtOverlay;
    public RectTransform brushCursor;
    public Slider progressBar;
    public Image collectibleRevealImage;

    [Header("Minigame Settings")]
    public float requiredProgress = 100f;
    public float brushRadius = 50f;
    public float progressPerSwipe = 5f;
    public float cursorFollowSpeed = 15f;

    private float currentProgress = 0f;
    private bool isPlaying = false;
    /// <summary>
    /// Limits the two-thirds-progress sound to one play per round; it is cleared only when a round
    /// completes.
    /// </summary>
    private bool brushSoundPlayed=false;

    private Vector2 lastMousePos;
    private System.Action onMinigameComplete;

    private Canvas canvas;
    private ThirdPersonController playerController;
    private StarterAssetsInputs playerInputs;

    void Awake()
    {
        // The canvas converts screen positions into the brush cursor's local UI space; a canvas on
        // this object is preferred over the nearest parent.
        canvas = GetComponent<Canvas>();
        if (canvas == null)
            canvas = GetComponentInParent<Canvas>();

        if (minigamePanel != null)
            minigamePanel.SetActive(false);

        // Player components are looked up once here, so a player spawned later is not frozen by
        // the minigame.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            playerController = player.GetComponent<ThirdPersonController>();
            playerInputs = player.GetComponent<StarterAssetsInputs>();
        }
    }

    public void StartMinigame(Sprite collectibleSprite, System.Action onComplete)
    {
        audioSource.PlayOneShot(nuggetFound);

        isPlaying = true;
        currentProgress = 0f;
        onMinigameComplete = onComplete;

        if (minigamePanel != null)
            minigamePanel.SetActive(true);

        if (progressBar != null)
        {
            progressBar.value = 0f;
            progressBar.maxValue = requiredProgress;
        }

        if (dirtOverlay != null)
        {
            Color overlayColor = dirtOverlay.color;
            overlayColor.a = 1f;
            dirtOverlay.color = overlayColor;
        }

        if (collectibleRevealImage != null && collectibleSprite != null)
            collectibleRevealImage.sprite = collectibleSprite;

        // Disable player control and input
        if (playerController != null)
            playerController.enabled = false;
        if (playerInputs != null)
            playerInputs.enabled = false;

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        // Seeding the last position keeps the first Update from treating the jump since the
        // previous round as a swipe.
        lastMousePos = Mouse.current.position.ReadValue();
    }

    void Update()
    {
        if (!isPlaying) return;
        if (Mouse.current == null)
            return;

        Vector2 mousePos = Mouse.current.position.ReadValue();
        bool isMousePressed = Mouse.current.leftButton.isPressed;

        // Cursor follow logic
        if (brushCursor != null && canvas != null)
        {
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvas.transform as RectTransform,
                mousePos,
                canvas.worldCamera,
                out localPoint
            );
            // The Lerp factor is deltaTime times cursorFollowSpeed; at 60 fps and speed 15, the
            // cursor closes a quarter of the remaining gap each frame.
            brushCursor.anchoredPosition = Vector2.Lerp(
                brushCursor.anchoredPosition,
                localPoint,
                Time.deltaTime * cursorFollowSpeed
            );
        }

        float mouseVelocity = Vector2.Distance(mousePos, lastMousePos);

        // Progress needs the button held and more than half a screen pixel of movement since the
        // last frame, so a still press does not brush.
        if (isMousePressed && mouseVelocity > 0.5f)
        {
            // Scaling by deltaTime times 60 makes progressPerSwipe the gain per frame at 60 fps: 5
            // per frame against 100 finishes in about 20 frames' worth of time at any frame rate.
            currentProgress += progressPerSwipe * Time.deltaTime * 60f;
            currentProgress = Mathf.Min(currentProgress, requiredProgress);

            if (progressBar != null)
                progressBar.value = currentProgress;

            if (dirtOverlay != null)
            {
                // Alpha falls linearly, e.g. 50 of 100 gives 0.5, and full progress leaves the
                // overlay transparent.
                float alpha = 1f - (currentProgress / requiredProgress);
                Color overlayColor = dirtOverlay.color;
                overlayColor.a = alpha;
                dirtOverlay.color = overlayColor;
            }

            if (currentProgress >= requiredProgress / 1.5 && !brushSoundPlayed)
            {
                brushSoundPlayed = true;
                audioSource.PlayOneShot(brushSound);
            }

            if (currentProgress >= requiredProgress)
            {
                CompleteMinigame();
                brushSoundPlayed = false;
            }
        }

        lastMousePos = mousePos;
    }

    void CompleteMinigame()
    {
        isPlaying = false;

        if (minigamePanel != null)
            minigamePanel.SetActive(false);

        // Re-enable player control
        if (playerController != null)
            playerController.enabled = true;

        // Re-enable player input
        if (playerInputs != null)
            playerInputs.enabled = true;

        // Hide cursor again
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        onMinigameComplete?.Invoke();
    }

    public bool IsPlaying()
    {
        return isPlaying;
    }
}
