// The game's two scenes, built in code as the Unity editor would lay them out and wire them in the inspector.
// Clips and sprites are named blank placeholders; a prefab is an object kept out of play under the inactive "Prefabs".
using System;
using System.Reflection;
using Ilumisoft.RadarSystem;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register gives Host one builder per scene name, and Host runs that builder when the scene loads.
/// Host holds back every Awake and OnEnable until the builder returns, so a builder can add a
/// script and then fill its public fields, and the script finds them set when it wakes. Make, Panel
/// and Text create objects and UI pieces. The builders wire these into the scripts and hand the
/// player's one PlayerInventory to the finds and the shop.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.AddScene("MainMenu", MainMenu);
        Host.AddScene("SampleScene", SampleScene);
    }

    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        var gameObject = new GameObject(name, components);
        // With false the parent's transform doesn't alter the new object, and the next line sets
        // its position relative to the parent, or to the world when parent is null.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    /// <summary>
    /// The cast holds because the GameObject constructor makes a RectTransform when that type is in
    /// its list.
    /// </summary>
    static RectTransform Panel(string name, Transform parent) => (RectTransform)Make(name, parent, Vector3.zero, typeof(RectTransform)).transform;

    static TextMeshProUGUI Text(string name, Transform parent) => Panel(name, parent).gameObject.AddComponent<TextMeshProUGUI>();

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void MainMenu()
    {
        var canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas)).transform;
        var startButton = Panel("Start Button", canvas).gameObject.AddComponent<Button>();
        var quitButton = Panel("Quit Button", canvas).gameObject.AddComponent<Button>();
        var menu = Make("Main Menu", null, Vector3.zero).AddComponent<MainMenuController>();
        menu.startButton = startButton;
        menu.quitButton = quitButton;
        AddSoundManager();
        // The buttons' own events in the scene, beside the listeners the controller adds.
        startButton.onClick.AddListener(() =>
        {
            // SoundManager.instance is read when the button is clicked, after the scene's scripts
            // have woken, not while the scene is being built.
            SoundManager.instance.PlaySFX(Clip("click"));
            SoundManager.instance.PlayMusic(Clip("music"));
        });
        quitButton.onClick.AddListener(() => SoundManager.instance.StopMusic());
    }

    static void AddSoundManager()
    {
        var soundManager = Make("SoundManager", null, Vector3.zero).AddComponent<SoundManager>();
        soundManager.sfxSource = Make("SFX", soundManager.transform, Vector3.zero).AddComponent<AudioSource>();
        soundManager.musicSource = Make("Music", soundManager.transform, Vector3.zero).AddComponent<AudioSource>();
    }

    static void SampleScene()
    {
        // Scaled to 100 by 100 across and 1 high, with its centre half a unit below the origin.
        var ground = Make("Ground", null, new Vector3(0f, -0.5f, 0f));
        ground.transform.localScale = new Vector3(100f, 1f, 100f);
        ground.AddComponent<Collider>();

        var prefabs = Make("Prefabs", null, Vector3.zero);
        // Under an inactive root the templates never wake, and FindObjectsOfType and
        // FindGameObjectWithTag skip them. A copy keeps only its own active flag, which is true,
        // so a copy made outside Prefabs runs.
        prefabs.SetActive(false);
        var detectorPrefab = Make("Metal Detector", prefabs.transform, Vector3.zero);
        var markerPrefab = Make("Marker", prefabs.transform, Vector3.zero);
        markerPrefab.AddComponent<Renderer>();

        var hud = Make("HUD", null, Vector3.zero, typeof(RectTransform), typeof(Canvas)).transform;

        var player = Make("Player", null, Vector3.zero);
        // FindGameObjectWithTag("Player") finds this object, the only one given that tag here.
        player.tag = "Player";
        player.AddComponent<StarterAssetsInputs>();
        player.AddComponent<ThirdPersonController>();
        var inventory = player.AddComponent<PlayerInventory>();
        var stats = player.AddComponent<PlayerStats>();
        // Health starts at 60 of the default maximum of 100.
        stats.currentHealth = 60;
        player.AddComponent<Rigidbody>();
        player.AddComponent<FirstPersonMovement>();
        Make("Ground Check", player.transform, Vector3.zero).AddComponent<GroundCheck>();
        player.AddComponent<Jump>();
        player.AddComponent<Animator>();
        // A child with exactly this name stands for the right hand, placed at 0.3, 1.2, 0.3 from
        // the player's origin.
        Make("mixamorig:RightHand", player.transform, new Vector3(0.3f, 1.2f, 0.3f));
        var detectorHolder = player.AddComponent<MetalDetectorHolder>();
        detectorHolder.metalDetectorPrefab = detectorPrefab;
        detectorHolder.audioSource = player.AddComponent<AudioSource>();
        detectorHolder.scanningSound = Clip("scanning");
        var markerPlacer = player.AddComponent<MarkerPlacer>();
        markerPlacer.markerPrefab = markerPrefab;
        markerPlacer.markerCounterText = Text("Markers", hud);

        // The pivot sits 1.6 up under Player, so FirstPersonLook finds the FirstPersonMovement on
        // Player when it searches its parents, and the camera child moves with the pivot.
        var cameraPivot = Make("Camera Pivot", player.transform, new Vector3(0f, 1.6f, 0f));
        cameraPivot.AddComponent<FirstPersonLook>();
        var camera = Make("Main Camera", cameraPivot.transform, Vector3.zero);
        camera.AddComponent<Camera>();
        camera.AddComponent<Zoom>();
        camera.AddComponent<MoveCamForward>();

        var minigameCanvas = Make("Minigame Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas));
        var minigame = minigameCanvas.AddComponent<CollectibleMinigame>();
        minigame.audioSource = minigameCanvas.AddComponent<AudioSource>();
        minigame.brushSound = Clip("brush");
        minigame.nuggetFound = Clip("find");
        var minigamePanel = Panel("Minigame Panel", minigameCanvas.transform);
        minigame.minigamePanel = minigamePanel.gameObject;
        minigame.dirtOverlay = Panel("Dirt", minigamePanel).gameObject.AddComponent<Image>();
        minigame.brushCursor = Panel("Brush", minigamePanel);
        minigame.progressBar = Panel("Progress", minigamePanel).gameObject.AddComponent<Slider>();
        minigame.collectibleRevealImage = Panel("Find", minigamePanel).gameObject.AddComponent<Image>();

        // Each find is a root object at its position with a Locatable for the radar and a
        // Collectible that holds its item, price and tier, plus a message panel under HUD. Only
        // finds made with brushed get the minigame; the others get null.
        void AddFind(string itemName, int quantity, int sellPrice, int radarTier, Vector3 position, bool brushed)
        {
            var find = Make(itemName, null, position);
            find.AddComponent<Locatable>();
            var collectible = find.AddComponent<Collectible>();
            collectible.itemName = itemName;
            collectible.itemQuantity = quantity;
            collectible.itemSellPrice = sellPrice;
            collectible.radarTier = radarTier;
            // For example, quantity 2 and Old Coin give "You found 2x Old Coin!".
            collectible.collectibleText = $"You found {quantity}x {itemName}!";
            collectible.audioSource = find.AddComponent<AudioSource>();
            collectible.peacefulSound = Clip("peaceful");
            collectible.panel = Panel(itemName + " Message", hud).gameObject;
            collectible.messageText = Text("Text", collectible.panel.transform);
            collectible.playerInventory = inventory;
            collectible.collectibleSprite = new Sprite { name = itemName };
            collectible.minigame = brushed ? minigame : null;
        }
        // Three finds lie 4 units from the origin at radar tiers 1 to 3, and the Dog Tag skips the
        // brushing minigame.
        AddFind("Gold Nugget", 1, 60, 1, new Vector3(0f, 0f, 4f), true);
        AddFind("Old Coin", 2, 25, 2, new Vector3(4f, 0f, 0f), true);
        AddFind("Dog Tag", 1, 40, 3, new Vector3(-4f, 0f, 0f), false);

        var crate = Make("Shop Crate", null, new Vector3(0f, 0.5f, -6f));
        var crateBody = crate.AddComponent<Rigidbody>();
        // Kinematic and without gravity, so physics leaves the crate where it is placed.
        crateBody.isKinematic = true;
        crateBody.useGravity = false;
        crate.AddComponent<Renderer>();
        var shopCrate = crate.AddComponent<ShopCrate>();
        shopCrate.audioSource = crate.AddComponent<AudioSource>();
        shopCrate.peacefulSound = Clip("peaceful");
        var shopUI = Make("Shop UI", null, Vector3.zero, typeof(RectTransform), typeof(Canvas));
        shopCrate.shopUI = shopUI;
        var shop = shopUI.AddComponent<ShopManager>();
        shop.playerInventory = inventory;
        shop.playerStats = stats;
        shop.markerPlacer = markerPlacer;
        shop.moneyText = Text("Money", shopUI.transform);
        shop.itemsText = Text("Items", shopUI.transform);
        // A button for each of the shop's public methods, named after it and wired to it as its OnClick list would be.
        foreach (var method in typeof(ShopManager).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            Panel(method.Name, shopUI.transform).gameObject.AddComponent<Button>().onClick.AddListener(() => method.Invoke(shop, null));
        // Each button made above keeps its own method, because C# captures a foreach variable anew
        // on each pass. Hiding the canvas afterwards makes EventSystem.Click, which sees only
        // active objects, miss these buttons until something shows the shop.
        shopUI.SetActive(false);

        // The radar manager is given the shop directly.
        Make("Radar", null, Vector3.zero).AddComponent<RadarTierManager>().shopManager = shop;

        var intro = Make("Intro", null, Vector3.zero).AddComponent<IntroPanelManager>();
        intro.introPanel = Panel("Intro Panel", hud).gameObject;
        intro.introText = Text("Story", intro.introPanel.transform);
        intro.audioSource = intro.gameObject.AddComponent<AudioSource>();
        intro.introSound = Clip("intro");

        // LoadPending destroys every root that DontDestroyOnLoad has not marked, so this scene
        // builds its own SoundManager.
        AddSoundManager();
    }
}
