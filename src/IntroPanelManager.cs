/*
 * Shows a story panel with a randomly built sergeant name when the scene starts, blocking player
 * movement until the panel closes. The panel hides itself after 15 seconds through a delayed
 * Invoke, or earlier on a space press or left click, and hiding restores movement.
 */
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class IntroPanelManager : MonoBehaviour
{
    public GameObject introPanel;
    public TMP_Text introText;
    public KeyCode skipKey = KeyCode.Space;
    public AudioClip introSound;
    public AudioSource audioSource;

    public string[] firstNames = { "John", "Alex", "Mason", "Logan", "Hunter", "Jack" };
    public string[] lastNames = { "Reed", "Stone", "Cooper", "Graves", "Carter", "Wolfe" };

    private ThirdPersonController tpc;

    void Start()
    {
        // If no controller is found, the panel still shows, but movement is never locked or
        // unlocked.
        tpc = FindObjectOfType<ThirdPersonController>();

        ShowIntroPanel();

    }

    void Update()
    {
        if (!introPanel.activeSelf)
            return;

        // New Input System key check
        bool spacePressed = Keyboard.current != null && Keyboard.current.spaceKey.wasPressedThisFrame;
        bool mousePressed = Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame;

        if (spacePressed || mousePressed)
        {
            // Cancelling the pending timed call keeps HidePanel from running again after a manual
            // skip.
            CancelInvoke("HidePanel");
            HidePanel();
            audioSource.PlayOneShot(introSound);
        }
    }

    void HidePanel()
    {
        introPanel.SetActive(false);
        if (tpc != null)
            tpc.canMove = true;
    }

    public void ShowIntroPanel()
    {
        if (tpc != null)
            tpc.canMove = false;

        // Random.Range with integers excludes the upper bound, so any index from 0 to Length-1 can
        // be picked; an empty array makes the index out of range.
        string salvager = firstNames[Random.Range(0, firstNames.Length)] + " " + lastNames[Random.Range(0, lastNames.Length)];

        introText.text = $"You are Sgt. {salvager}.\n\n" +
                 "Armed with only a metal detector and your training, you've returned to this remote, mine-strewn beach.\n\n" +
                 "Years ago, your former commanding officer Captain Bob led your unit on covert operations here. " +
                 "He vanished during one last mission, leaving behind whispers of a hidden cache that only his men ever knew about.\n\n" +
                 "Now you've come back to find what he left behind — and to survive the deadly traps scattered across the sands.";

        introPanel.SetActive(true);
        Invoke("HidePanel", 15);
        audioSource.PlayOneShot(introSound);
    }
}
