/*
 * Main menu setup that forces a fixed fullscreen resolution and wires the start and quit buttons,
 * logging a warning for any button left unassigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI; // UI funktsioon

public class MainMenuController : MonoBehaviour
{
    [Header("UI Nupud")]
    public Button startButton;
    public Button quitButton;

    [Header("Stseeni nimi, mida laadida 'Start' vajutamisel")]
    public string sceneToLoad = "SampleScene";

    void Start()
    {
        // Set a low fixed fullscreen resolution
        Screen.SetResolution(288, 162, true);
        // Nappide kuulajad
        if (startButton != null)
        {
            startButton.onClick.AddListener(OnStartClicked);
        }
        else
        {
            Debug.LogWarning("⚠️ Start nupp pole määratud MainMenuControlleris!");
        }

        if (quitButton != null)
        {
            quitButton.onClick.AddListener(OnQuitClicked);
        }
        else
        {
            Debug.LogWarning("⚠️ Quit nupp pole määratud MainMenuControlleris!");
        }
    }

    void OnStartClicked()
    {
        Debug.Log("▶️ Start nupp vajutatud — laaditakse stseen: " + sceneToLoad);
        // Loading by name requires the scene to be in the build settings; the cursor is hidden
        // after the load is requested.
        SceneManager.LoadScene(sceneToLoad);
        Cursor.visible = false;
    }

    void OnQuitClicked()
    {
        Debug.Log("❌ Quit nupp vajutatud — mäng suletakse.");
        // Application.Quit has no effect inside the editor, only in a built player.
        Application.Quit();
    }
}
