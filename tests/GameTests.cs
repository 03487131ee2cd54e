// One test for each job in the jobs list, played through the example's own scenes and typed commands, then the rules
// those jobs rest on. The engine stand-in keeps global state, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using Ilumisoft.RadarSystem;
using StarterAssets;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Begin leaves the intro panel up, and the player cannot walk until it closes, so most tests
    /// play this first; space closes it and the wait runs a second of frames after the press.
    /// </summary>
    static readonly string[] CloseIntro = { "press space", "wait 1" };
    // Each walks from the start to a find, digs it up and walks back.
    static readonly string[] DigNugget = { "down w", "wait 0.6", "up w", "down left", "wait 2.1", "move 0 8 0.5", "up left", "down s", "wait 0.6", "up s" };
    static readonly string[] DigCoin = { "down d", "wait 0.6", "up d", "down left", "wait 2.1", "move 0 8 0.5", "up left", "down a", "wait 0.6", "up a" };
    /// <summary>
    /// There is no brushing move here: the dog tag is granted straight from the hold, as
    /// HoldingTheButtonByAFindDigsItUp checks, while the nugget and coin sequences brush the
    /// minigame with a mouse stroke.
    /// </summary>
    static readonly string[] DigDogTag = { "down a", "wait 0.6", "up a", "down left", "wait 2.1", "up left", "down d", "wait 0.6", "up d" };
    /// <summary>
    /// At the 2 units a second the movement tests imply, 0.6 s of s takes the player from z 0 to
    /// -1.2, close enough to the crate for E to open the shop.
    /// </summary>
    static readonly string[] OpenShop = { "down s", "wait 0.6", "up s", "press e" };
    // All three finds sold at the open shop: 60 + 2 x 25 + 40.
    static readonly string[] Earn150 = CloseIntro.Concat(DigNugget).Concat(DigCoin).Concat(DigDogTag).Concat(OpenShop).Append("click SellAllItems").ToArray();

    /// <summary>
    /// Swaps Console.Out for a StringWriter so that the stub's "[sound]" lines and Debug output can
    /// be asserted on. The finally block restores the real writer even when the action throws, so a
    /// failing test does not swallow the output of later ones.
    /// </summary>
    static string Capture(Action act)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { act(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Each command goes through Program.Do in order inside one capture, so the returned text holds
    /// everything those commands printed.
    /// </summary>
    static string Play(params string[] commands) => Capture(() => Array.ForEach(commands, Program.Do));

    /// <summary>Starts the scene as the example does, with its first frame, then plays the commands.</summary>
    static string Begin(string scene, params string[] commands) =>
        Capture(() => { Scenes.Register(); Host.Start(scene); Program.Do("wait 0"); }) + Play(commands);

    /// <summary>
    /// FindObjectOfType returns the first match, so this helper is only used for types each scene
    /// holds once.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Single throws when no collectible or more than one has the name, so a missing or duplicated
    /// find fails the test at once.
    /// </summary>
    static Collectible Find(string itemName) => Object.FindObjectsOfType<Collectible>().Single(c => c.itemName == itemName);
    /// <summary>
    /// The shop's figures are read from the ShopManager on the crate's shopUI object rather than
    /// from a global lookup.
    /// </summary>
    static ShopManager Shop => Find<ShopCrate>().shopUI.GetComponent<ShopManager>();
    static PlayerInventory Inventory => Find<PlayerInventory>();

    [Fact]
    public void MainMenuSetsTheScreenStartsTheGameAndQuits()
    {
        Begin("MainMenu");
        // These are the values the menu sets at startup: 288 x 162, fullscreen.
        Assert.Equal((288, 162, true), (Screen.width, Screen.height, Screen.fullScreen));
        Play("click Start Button");
        Assert.Equal("SampleScene", Host.Scene);
        Assert.False(Cursor.visible);

        bool quit = false;
        Action onQuit = () => quit = true;
        // Application.quitting is a static event that survives between tests, so the handler is
        // removed straight after the quit click to keep it from firing in later tests.
        Application.quitting += onQuit;
        Begin("MainMenu", "click Quit Button");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void IntroTellsTheStoryAndHoldsThePlayerUntilSpace()
    {
        string output = Begin("SampleScene", "down w", "wait 0.5", "up w");
        var intro = Find<IntroPanelManager>();
        Assert.True(intro.introPanel.activeSelf);
        Assert.Matches(@"^You are Sgt\. \w+ \w+\.\n\nArmed with only a metal detector", intro.introText.text);
        Assert.Contains("[sound] Intro plays intro once", output);
        // While the intro is up, half a second of w leaves the player at z 0.
        Assert.Equal(0f, Inventory.transform.position.z);

        Play("press space", "down w", "wait 0.5", "up w");
        Assert.False(intro.introPanel.activeSelf);
        // Once space is pressed, the same half second of w moves the player past z 0.9, about 1
        // unit at 2 units a second.
        Assert.True(Inventory.transform.position.z > 0.9f);
    }

    [Fact]
    public void HoldingTheButtonByAFindDigsItUp()
    {
        Begin("SampleScene", CloseIntro);
        var dogTag = Find("Dog Tag");
        string output = Play("down a", "wait 0.6", "up a", "down left", "wait 2.1", "up left");
        Assert.Contains("[sound] Dog Tag plays peaceful (loop)", output);
        Assert.True(dogTag.panel.activeSelf);
        Assert.Equal("You found 1x Dog Tag!", dogTag.messageText.text);
        Assert.False(dogTag.gameObject.activeSelf);
        var item = Assert.Single(Inventory.items);
        Assert.Equal(("Dog Tag", 1, 40), (item.itemName, item.quantity, item.sellPrice));

        // The found panel closes 2.5 s after the find and the object is gone by then.
        Play("wait 2.5");
        Assert.False(dogTag.panel.activeSelf);
        // dogTag still holds its reference, so this == null can only be true through
        // UnityEngine.Object's equality operator, which the test relies on to see that the object
        // was destroyed.
        Assert.True(dogTag == null);
    }

    [Fact]
    public void BrushingTheMinigameGrantsTheFind()
    {
        Begin("SampleScene", CloseIntro);
        var minigame = Find<CollectibleMinigame>();
        var controller = Find<ThirdPersonController>();
        // This is the nugget route: the 2.1 s hold starts the minigame, and the extra half second
        // lets its panel open before any brushing.
        string output = Play("down w", "wait 0.6", "up w", "down left", "wait 2.1", "wait 0.5");
        Assert.Contains("[sound] Minigame Canvas plays find once", output);
        Assert.True(minigame.minigamePanel.activeSelf);
        Assert.False(controller.enabled);
        Assert.Equal((true, CursorLockMode.None), (Cursor.visible, Cursor.lockState));
        Assert.Equal(0f, minigame.progressBar.value);

        output = Play("move 0 8 0.2");
        // One 0.2 s stroke of 8 pixels a frame gives 60 progress, with the dirt overlay's alpha at
        // 0.4, and does not yet play the brush sound.
        Assert.Equal(60f, minigame.progressBar.value, 2);
        Assert.Equal(0.4f, minigame.dirtOverlay.color.a, 2);
        Assert.DoesNotContain("brush", output);

        // The second stroke finishes the minigame: the brush sound plays, the panel closes,
        // movement and the locked cursor come back, and the nugget lands in the inventory.
        output = Play("move 0 8 0.2");
        Assert.Contains("[sound] Minigame Canvas plays brush once", output);
        Assert.False(minigame.minigamePanel.activeSelf);
        Assert.True(controller.enabled);
        Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
        Assert.Equal("Gold Nugget", Assert.Single(Inventory.items).itemName);
    }

    [Fact]
    public void EAtTheCrateOpensAndClosesTheShopAndTheCrateDriftsBack()
    {
        Begin("SampleScene", CloseIntro);
        var crate = Find<ShopCrate>();
        // The material is fetched before the shop opens. The stub Renderer makes its own copy on
        // first access and returns that same copy afterwards, so this reference watches the exact
        // material the crate fades.
        var material = crate.GetComponent<Renderer>().material;
        string output = Play(OpenShop);
        Assert.True(crate.shopUI.activeSelf);
        Assert.Equal((true, CursorLockMode.None), (Cursor.visible, Cursor.lockState));
        Assert.Contains("[sound] Shop Crate plays peaceful once", output);

        // After closing, one second in, the crate has drifted past x 1 and begun to fade.
        Play("wait 0.3", "press e", "wait 1");
        Assert.False(crate.shopUI.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(crate.transform.position.x > 1f);
        Assert.True(material.color.a < 1f);

        // It stays away, faded out, until respawnTime has passed after the drift.
        Play("wait 2.5");
        Assert.True(crate.transform.position.x > 20f);
        Assert.True(material.color.a < 0.01f);
        // The crate is back at its start position and fully opaque 1 + 2.5 + 14.6 = 18.1 s after
        // the shop closed.
        Play("wait 14.6");
        Assert.Equal("(0.00, 0.50, -6.00)", crate.transform.position.ToString());
        Assert.Equal(1f, material.color.a);
    }

    [Fact]
    public void TheOpenShopHoldsThePlayerAndShowsTheStats()
    {
        Begin("SampleScene", CloseIntro);
        Play(OpenShop);
        Play("down w", "wait 0.5", "up w");
        // With the shop open, half a second of w leaves the player at -1.2, where OpenShop left
        // them.
        Assert.Equal(-1.2f, Inventory.transform.position.z, 3);
        Assert.Equal("Money: 0", Shop.moneyText.text);
        // The starting stats show an empty inventory, radar level 1, armour level 0 and 60 of 100
        // health.
        Assert.Equal("Inventory:\n\nRadar Level: 1\nArmor Level: 0\nHealth: 60/100\n", Shop.itemsText.text);

        Play("wait 0.3", "press e", "down w", "wait 0.5", "up w");
        // Once the shop is closed, the same half second of w moves the player 1 unit, from -1.2 to
        // -0.2.
        Assert.Equal(-0.2f, Inventory.transform.position.z, 3);
    }

    [Fact]
    public void SellingTurnsEveryFindIntoMoney()
    {
        Begin("SampleScene", CloseIntro);
        Play(DigCoin);
        Play(DigDogTag);
        Play(OpenShop);
        // Two old coins at 25 and one dog tag at 40 come to 2 x 25 + 40 = 90.
        Assert.Contains("Player sold all items for 90 money.", Play("click SellAllItems"));
        Assert.Equal(90, Inventory.money);
        Assert.Empty(Inventory.items);
        Assert.Equal("Money: 90", Shop.moneyText.text);
    }

    [Fact]
    public void AMarkerIsBoughtOnlyWithMoney()
    {
        Begin("SampleScene", CloseIntro);
        Play(OpenShop);
        Assert.Contains("Not enough money to buy a marker!", Play("click BuyMarker"));
        Assert.Equal((0, 0), (Inventory.money, Find<MarkerPlacer>().markerCount));

        Begin("SampleScene", Earn150);
        Play("click BuyMarker");
        var placer = Find<MarkerPlacer>();
        // From 150 money the marker leaves 145, so it cost 5, and the counter text follows the
        // count.
        Assert.Equal((145, 1, "Markers: 1"), (Inventory.money, placer.markerCount, placer.markerCounterText.text));
    }

    [Fact]
    public void EachRadarTierIsPaidForOnce()
    {
        Begin("SampleScene", Earn150);
        // The first click moves the radar to level 2 and takes 150 - 100 = 50 money; the repeated
        // click leaves both unchanged.
        Play("click BuyRadarTier2", "click BuyRadarTier2");
        Assert.Equal((2, 100), (Shop.radarLevel, Inventory.money));
        // Tier 3 takes the remaining 100, and the tier 4 click leaves the level at 3 with nothing
        // left to spend.
        Play("click BuyRadarTier3", "click BuyRadarTier4");
        Assert.Equal((3, 0), (Shop.radarLevel, Inventory.money));
        Assert.Contains("Radar Level: 3", Shop.itemsText.text);
    }

    [Fact]
    public void EachArmourTierIsPaidForOnceAndWorn()
    {
        Begin("SampleScene", Earn150);
        var stats = Find<PlayerStats>();
        // Tier 1 costs 50 (150 to 100) and is also applied to PlayerStats; clicking it again
        // changes nothing.
        Play("click BuyArmorTier1", "click BuyArmorTier1");
        Assert.Equal((1, 1, 100), (Shop.armorLevel, stats.armorLevel, Inventory.money));
        Play("click BuyArmorTier2", "click BuyArmorTier3");
        // Tier 2 takes the last 100, and the tier 3 click leaves both levels at 2.
        Assert.Equal((2, 2, 0), (Shop.armorLevel, stats.armorLevel, Inventory.money));
    }

    [Fact]
    public void HealthIsRefilledOnlyBelowFullAndWithMoney()
    {
        Begin("SampleScene", CloseIntro);
        Play(OpenShop);
        // With no money the refill is refused and health stays at its starting 60.
        Assert.Contains("Not enough money to refill health!", Play("click BuyHealthRefill"));
        Assert.Equal(60, Find<PlayerStats>().currentHealth);

        Begin("SampleScene", Earn150);
        Play("click BuyHealthRefill");
        // The refill raises health from 60 to 100 and costs 150 - 125 = 25; a second click at full
        // health leaves the money as it is.
        Assert.Equal((100, 125), (Find<PlayerStats>().currentHealth, Inventory.money));
        Assert.Contains("Health is already full!", Play("click BuyHealthRefill"));
        Assert.Equal(125, Inventory.money);
    }

    [Fact]
    public void RightClickDropsABoughtMarkerUnderThePlayer()
    {
        Begin("SampleScene", CloseIntro);
        Play(DigDogTag);
        Play(OpenShop);
        // The dog tag sells for 40, which pays for one marker; right click then drops it at the
        // player's spot after the walk to the shop.
        Play("click SellAllItems", "click BuyMarker", "press right");
        var marker = Assert.Single(Object.FindObjectsOfType<Renderer>(), r => r.name.StartsWith("Marker_"));
        Assert.Equal("(0.00, -0.01, -1.20)", marker.transform.position.ToString());
        Assert.Equal("RGBA(0.800, 0.200, 0.200, 1.000)", marker.material.color.ToString());
        Assert.Equal(0, Find<MarkerPlacer>().markerCount);

        // With no markers left, a second right click only prints the warning, and still just one
        // marker object exists.
        Assert.Contains("No markers left! Buy more from the shop.", Play("wait 0.3", "press right"));
        Assert.Single(Object.FindObjectsOfType<Renderer>(), r => r.name.StartsWith("Marker_"));
    }

    [Fact]
    public void TheRadarShowsFindsUpToItsTier()
    {
        Begin("SampleScene", CloseIntro);
        bool OnRadar(string itemName) => Find(itemName).GetComponent<Locatable>().enabled;
        // At radar level 1 only the gold nugget is enabled as locatable.
        Assert.Equal((true, false, false), (OnRadar("Gold Nugget"), OnRadar("Old Coin"), OnRadar("Dog Tag")));

        Play(DigNugget);
        Play(OpenShop);
        // Selling the nugget for 60 pays for radar tier 2 at 50, which adds the old coin to the
        // radar but not the dog tag.
        Play("click SellAllItems", "click BuyRadarTier2");
        Assert.Equal((true, false), (OnRadar("Old Coin"), OnRadar("Dog Tag")));
    }

    [Fact]
    public void TheDetectorHangsFromTheHandAndScansWhileHeld()
    {
        Begin("SampleScene");
        var holder = Find<MetalDetectorHolder>();
        // The right-hand bone is looked up by name under the holder, because the stub Animator's
        // GetBoneTransform always returns null.
        var hand = holder.transform.Cast<Transform>().Single(t => t.name == "mixamorig:RightHand");
        Assert.Equal("Metal Detector(Clone)", hand.Cast<Transform>().Single().name);

        // The trailing "wait 0" runs a frame so that the press or release takes effect before the
        // assertions.
        string output = Play("down left", "wait 0");
        Assert.True(holder.GetComponent<Animator>().GetBool("HoldingDetector"));
        Assert.Contains("[sound] Player plays scanning (loop)", output);
        output = Play("up left", "wait 0");
        Assert.False(holder.GetComponent<Animator>().GetBool("HoldingDetector"));
        Assert.Contains("[sound] Player stops", output);
    }

    [Fact]
    public void OneSoundManagerOutlivesTheMenu()
    {
        Begin("MainMenu");
        var kept = SoundManager.instance;
        string output = Play("click Start Button", "wait 0");
        Assert.Contains("[sound] SFX plays click once", output);
        Assert.Contains("[sound] Music plays music (loop)", output);
        // After the scene change there is still just one SoundManager, and it is the instance kept
        // from the menu.
        Assert.Same(kept, Assert.Single(Object.FindObjectsOfType<SoundManager>()));
        Assert.Same(kept, SoundManager.instance);
        Assert.Contains("[sound] Music stops", Capture(kept.StopMusic));
    }

    [Fact]
    public void TheMouseTurnsTheCharacterAndTiltsTheCameraUpToStraightUp()
    {
        Begin("SampleScene", CloseIntro);
        var look = Find<FirstPersonLook>();
        // Input's GetAxisRaw gives 0.1 per pixel, so these moves turn the body right and tilt the
        // camera's forward above y 0.5.
        Play("move 10 0 0.5", "move 0 10 0.5");
        Assert.True(Inventory.transform.forward.x > 0.5f);
        Assert.True((look.transform.localRotation * Vector3.forward).y > 0.5f);

        Play("move 0 100 1");
        // A much larger upward move stops with the camera's forward pointing straight up (y = 1).
        Assert.Equal(1f, (look.transform.localRotation * Vector3.forward).y, 3);
    }

    [Fact]
    public void SpaceJumpsOnlyFromTheGround()
    {
        Begin("SampleScene");
        int landings = 0;
        Find<GroundCheck>().Grounded += () => landings++;
        var player = Inventory.transform;
        Play("press space", "wait 0.3");
        Assert.True(player.position.y > 0.3f);
        // A second press in mid-air would keep the player up past the first jump's landing.
        Play("press space", "wait 0.6");
        // Counting landings shows the mid-air press added no second jump: after 0.9 s the player
        // is back at y 0 with one landing.
        Assert.Equal((0f, 1), (player.position.y, landings));
    }

    [Fact]
    public void TheWheelZoomsBetweenTheDefaultAndMaximumView()
    {
        Begin("SampleScene");
        var camera = Find<Camera>();
        Play("scroll 5");
        // Five notches take the view from 60 to 48.75, which is 2.25 degrees per notch; larger
        // scrolls stop at 15 and 60.
        Assert.Equal(48.75f, camera.fieldOfView, 3);
        Play("scroll 100");
        Assert.Equal(15f, camera.fieldOfView);
        Play("scroll -100");
        Assert.Equal(60f, camera.fieldOfView);
    }

    [Fact]
    public void XAndZDollyTheCameraWithinItsBounds()
    {
        Begin("SampleScene");
        var camera = Find<MoveCamForward>().transform;
        Play("down x", "wait 1", "up x");
        // One second of x dollies the camera 0.5 forward, and two seconds of z bring it back to
        // about 0.
        Assert.Equal(0.5f, camera.localPosition.z, 2);
        Play("down z", "wait 2", "up z");
        Assert.InRange(camera.localPosition.z, -0.011f, 0f);
        // 25 s at 0.5 a second would reach 12.5, but the position stops at 10.
        Play("down x", "wait 25", "up x");
        Assert.InRange(camera.localPosition.z, 10f, 10.011f);
    }

    [Fact]
    public void AHoldThatIsBrokenOffStartsAgain()
    {
        Begin("SampleScene", CloseIntro);
        // Two holds of 1.5 s with a release between them grant nothing, because the time does not
        // add up across holds.
        Play("down a", "wait 0.6", "up a", "down left", "wait 1.5", "up left", "wait 0", "down left", "wait 1.5", "up left", "wait 0");
        Assert.Empty(Inventory.items);

        // Walking away while holding cancels, so back in range the hold needs its full time again.
        string output = Play("down left", "wait 1.5", "down d", "wait 0.6", "up d");
        Assert.Contains("[sound] Dog Tag stops", output);
        Play("down a", "wait 0.6", "up a", "wait 1");
        Assert.Empty(Inventory.items);
        Play("wait 1");
        Assert.Single(Inventory.items);
    }

    [Fact]
    public void TheCrateAnswersOnlyWithinRange()
    {
        // Space, a one-second wait and E are pressed without walking to the crate, so the shop
        // stays shut.
        Begin("SampleScene", "press space", "wait 1", "press e");
        var crate = Find<ShopCrate>();
        Assert.False(crate.shopUI.activeSelf);

        Play(OpenShop);
        // The open shop holds the player still, so something else carries them off.
        Inventory.transform.position = new Vector3(0f, 0f, 2f);
        Play("wait 0");
        Assert.False(crate.shopUI.activeSelf);
        Assert.True(Find<ThirdPersonController>().canMove);
    }

    [Fact]
    public void TheIntroAlsoClosesOnAClickOrAfter15Seconds()
    {
        // A left click closes the intro at once.
        Begin("SampleScene", "press left");
        Assert.False(Find<IntroPanelManager>().introPanel.activeSelf);

        // At 14.8 s the intro is still up; 0.3 s later, past 15 s, it has closed and the player
        // can move.
        Begin("SampleScene", "wait 14.8");
        var intro = Find<IntroPanelManager>();
        Assert.True(intro.introPanel.activeSelf);
        Play("wait 0.3");
        Assert.False(intro.introPanel.activeSelf);
        Assert.True(Find<ThirdPersonController>().canMove);
    }

    [Fact]
    public void AMenuWithoutButtonsOnlyWarns()
    {
        Begin("MainMenu");
        // A MainMenuController on an object with no buttons logs two warnings and throws nothing,
        // in Awake or in the first frame.
        string output = Capture(() => new GameObject("Bare Menu").AddComponent<MainMenuController>()) + Play("wait 0");
        Assert.Contains("Warning: ⚠️ Start nupp pole määratud MainMenuControlleris!", output);
        Assert.Contains("Warning: ⚠️ Quit nupp pole määratud MainMenuControlleris!", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void TheInventoryStacksFindsAndSpendsOnlyWhatItHas()
    {
        Begin("MainMenu");
        var inventory = new GameObject("Player").AddComponent<PlayerInventory>();
        // The same item name stacks, 2 + 1 = 3; selling gives 3 x 25 = 75, so spending 80 is
        // refused and spending 75 empties the purse.
        inventory.AddItem("Old Coin", 2, 25);
        inventory.AddItem("Old Coin", 1, 25);
        Assert.Equal(3, Assert.Single(inventory.items).quantity);
        Assert.Equal(75, inventory.SellAllItems());
        Assert.False(inventory.SpendMoney(80));
        Assert.True(inventory.SpendMoney(75));
        Assert.Equal(0, inventory.money);
    }
}
