/*
 * Drives the cooking minigame through simulated mouse and key input and checks where things move,
 * what the prompt reads and which objects switch on. Mouse projects a world point through a camera
 * to a screen position and steps one frame, and a click wraps that move in a Fire1 press and
 * release. Each test first calls Kitchen, because the other helpers read the scene, cook, mama,
 * rig and hand fields that Kitchen fills. Table objects sit in a row at At(x), so a test addresses
 * each object by its x. Cook has to come after every object is added, since it starts the scene,
 * switches off the objects meant to appear later, and plays the entry chain.
 */
using UnityEngine;
using Xunit;

/// <summary>Pointing and Fire1 clicks through a camera.</summary>
public static class Mouse
{
    public static void Point(Camera camera, Vector3 at)
    {
        // The pointer jumps straight to the projected point, and the frame after it lets
        // components react to the new position.
        Input.mousePosition = camera.WorldToScreenPoint(at);
        Engine.Frame(Scene.FrameTime);
    }

    public static void Click(Camera camera, Vector3 at)
    {
        // Fire1 stays held through the frame inside Point and is released before a second frame,
        // so one click spans two frames: button down over the target, then button up.
        Input.PressButton("Fire1");
        Point(camera, at);
        Input.ReleaseButton("Fire1");
        Engine.Frame(Scene.FrameTime);
    }
}

public class CookingTests
{
    /// <summary>
    /// Shared by every helper below and refilled by Kitchen for each test, so a test that skips
    /// Kitchen has nothing to build on.
    /// </summary>
    private Scene scene;
    private PlayerRig rig;
    private Camera cook;
    private cookingMama mama;
    private Transform hand;
    private StepManager enter;

    // The cook camera with its hand and views, the chain into it, and a row of things on the table.
    private void Kitchen()
    {
        scene = new Scene();
        rig = scene.Player();
        // The cook camera starts at (0, 5, 0), the same point as the Table View, which is why the
        // first test compares its position with tablePos after the fly-in.
        cook = scene.Add<Camera>("Cook Camera", null, Vector3.up * 5f);
        mama = cook.gameObject.AddComponent<cookingMama>();
        hand = mama.hand = scene.Add("Hand", cook.transform, new Vector3(0f, 3f, 3f)).transform;
        mama.tablePos = scene.Add("Table View", null, Vector3.up * 5f).transform;
        // At(30) is (30, 5, 10), well to the side of the table row that runs from x -4 to 7.
        mama.ovenPos = scene.Add("Oven View", null, At(30f)).transform;
        // At(-4) minus three forward gives (-4, 5, 7), three units in front of the recipe at
        // At(-4).
        mama.recipePos = scene.Add("Recipe View", null, At(-4f) - Vector3.forward * 3f).transform;
        mama.spice = scene.Add<ParticleSystem>("Spice Dust");
        CookingStep step = scene.Add<CookingStep>("Enter Cooking");
        // Leave fetches this same cookCam with GetComponent, so the entry and leave steps drive
        // one component.
        step.cookCamera = cook.gameObject.AddComponent<cookCam>();
        enter = scene.Chain(step);
        // With the lock off, the first test still expects the player to stay at the origin while
        // the cook camera is active.
        enter.lockPlayerMovement = false;
    }

    // Starts the scene, hides these, and flies in.
    private void Cook(params GameObject[] hidden)
    {
        scene.Start();
        // These objects are switched off only after Start, so they are inactive when the entry
        // chain plays and the tests can watch them appear.
        foreach (GameObject go in hidden)
        {
            go.SetActive(false);
        }
        enter.Play();
        // 1.1 simulated seconds is the time the tests give the camera to reach the table view
        // before the first assertion.
        scene.Run(1.1f);
    }

    private static Vector3 At(float x)
    {
        // Every table object shares height 5 and depth 10, so x alone sets its place. For example,
        // At(3) is (3, 5, 10).
        return new Vector3(x, 5f, 10f);
    }

    // A CookingDone whose event shows the steam, its child, and leaves the player locked.
    private GameObject Stove(int count)
    {
        CookingDone done = scene.Add<CookingDone>("Stove");
        // With 1, the first pot placement in the first test shows the steam. With 2, the single
        // carrot placement in the second test leaves it hidden.
        done.placeCount = count;
        ActivateGameObjectStep show = scene.Add<ActivateGameObjectStep>("Steam Up");
        // The steam is a child of the stove, so callers pass steam.transform.parent to Pot to put
        // the pot under the same CookingDone.
        show.gameObjects = new[] { scene.Add("Steam", done.transform) };
        (done.finishEvent = scene.Chain(show)).lockPlayerMovement = false;
        return show.gameObjects[0];
    }

    private GameObject Thing(string name, float x, Transform parent = null, string tag = "Untagged")
    {
        GameObject go = scene.Add(name, parent, At(x));
        go.tag = tag;
        // A 0.8 box keeps objects placed one unit apart from overlapping.
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.8f;
        return go;
    }

    private CookingIngredient Ingredient(string name, float x)
    {
        CookingIngredient item = Thing(name, x).AddComponent<CookingIngredient>();
        // The Renderer lets the tests read the material's _Blend value to see how far roasting has
        // gone.
        item.gameObject.AddComponent<Renderer>();
        // The tests read this splash as the sign that an item was turned away.
        item.effect = scene.Add<ParticleSystem>(name + " Splash");
        return item;
    }

    private CookingMarker Marker(string name, float x, Transform parent = null)
    {
        GameObject go = Thing(name, x, parent);
        // The first test reads this particle system as marker.effect, expecting it to play while
        // the matching item is held.
        go.AddComponent<ParticleSystem>();
        return go.AddComponent<CookingMarker>();
    }

    private meltingPot Pot(float x, Transform parent, params string[] recipe)
    {
        meltingPot pot = Thing("Pot", x, parent, "meltingpot").AddComponent<meltingPot>();
        pot.labelName = "Stew Pot";
        // Each name becomes one Ingredient entry. For example, "Roast", "Salt" gives a two-entry
        // recipe.
        pot.recipes = System.Array.ConvertAll(recipe, n => new meltingPot.Ingredient { ingredientName = n });
        pot.cookingmama = cook.gameObject;
        // The third test replaces this with the player object, so that leaving re-enables the
        // whole player.
        pot.playercam = rig.camera.gameObject;
        return pot;
    }

    // The pot's chain that flies back out of the kitchen.
    private void Leave(meltingPot pot)
    {
        CookingStep leave = scene.Add<CookingStep>("Leave Cooking");
        leave.cookCamera = cook.GetComponent<cookCam>();
        // startCooking false makes this the outgoing counterpart of the entry step built in
        // Kitchen.
        leave.startCooking = false;
        (pot.step = scene.Chain(leave)).lockPlayerMovement = false;
    }

    private string Hover(float x)
    {
        Mouse.Point(cook, At(x));
        // The prompt is read one frame after pointing, and the tests use it to see labels such as
        // a pot's labelName or a roasted item's resultantName.
        return rig.PromptText;
    }

    private void Click(Component thing)
    {
        // Any component can be passed, and the click lands on its transform's position.
        Mouse.Click(cook, thing.transform.position);
    }

    [Fact]
    public void CookingFromEntryToTheFinishedStew()
    {
        Kitchen();
        CookingIngredient meat = Ingredient("Meat", -1f);
        CookingOvenRoasting roast = meat.gameObject.AddComponent<CookingOvenRoasting>();
        roast.resultantName = "Roast";
        roast.cookRate = 0.5f;
        CookingMarker marker = Marker("Meat", 1f);
        GameObject recipe = Thing("Recipe", -4f, null, "parchment");
        mama.knife = Ingredient("Knife", -3f);
        mama.knife.tag = "knife";
        Knifed onion = Thing("Onion", -2f).AddComponent<Knifed>();
        onion.replacement = scene.Add("Sliced Onion");
        GameObject steam = Stove(1);
        // The recipe names the roasted result, not "Meat", so the meat goes in only after it has
        // become the Roast.
        meltingPot pot = Pot(3f, steam.transform.parent, "Roast", "Salt");
        pot.replacement = scene.Add("Stew");
        Leave(pot);
        Thing("Salt", 5f, null, "spice").AddComponent<Renderer>();
        CookingIngredient bread = Ingredient("Bread", 7f);
        // Steam, stew and sliced onion start hidden so the later assertions can see each of them
        // appear.
        Cook(steam, pot.replacement, onion.replacement);
        Assert.True(cook.transform.position == mama.tablePos.position && !rig.camera.gameObject.activeSelf && !Screen.lockCursor);
        // Vertical stays at 1 for the rest of the test, and the player only moves forward after
        // control returns.
        Input.SetAxis("Vertical", 1f);
        scene.Press(KeyCode.Space);
        scene.Run(2f);
        Assert.Equal(mama.ovenPos.position, cook.transform.position);
        Assert.Equal(Vector3.zero, rig.player.transform.position);
        // A second Space leaves the oven, and the recipe hover that follows is read from the
        // table.
        scene.Press(KeyCode.Space);
        scene.Run(2f);
        Assert.Equal("Recipe\n(Click to zoom)", Hover(-4f));
        Click(recipe.transform);
        scene.Run(2f);
        Assert.Equal(mama.recipePos.position, cook.transform.position);
        Click(recipe.transform);
        scene.Run(2f);
        Assert.Equal(mama.tablePos.position, cook.transform.position);
        // Space from the recipe goes back to the table, where clicks pick up again.
        Click(recipe.transform);
        scene.Press(KeyCode.Space);
        scene.Run(2f);

        Assert.Equal("Knife", Hover(-3f));
        // Clicking the knife carries it to the hand within three seconds.
        Click(mama.knife);
        scene.Run(3f);
        Assert.Equal(hand.position, mama.knife.transform.position);
        // A click on the onion while the knife is held swaps the onion for its replacement at
        // once.
        Click(onion);
        Assert.True(!onion.gameObject.activeSelf && onion.replacement.activeSelf);

        // Clicking the meat while holding the knife lights the matching marker, and the knife goes
        // back to its spot at At(-3).
        Click(meat);
        Assert.True(marker.effect.isPlaying);
        scene.Run(3f);
        Assert.Equal(At(-3f), mama.knife.transform.position);
        Click(marker);
        scene.Run(3f);
        Assert.True(meat.transform.position == marker.transform.position && !marker.effect.isPlaying);
        // Two more seconds of roasting bring _Blend to at least 1, and the hover label becomes the
        // resultantName.
        scene.Run(2f);
        Assert.Equal("Roast", Hover(1f));
        Assert.True(meat.renderer.material.GetFloat("_Blend") >= 1f);

        // Meat is picked up and dropped in the pot. With placeCount 1, that one placement shows
        // the steam.
        Click(meat);
        Click(pot);
        scene.Run(3f);
        Assert.True(meat.transform.position == pot.transform.position && steam.activeSelf);
        // Salt given while the bread is held leaves the bread in hand, so it splashes.
        Click(bread);
        // The salt is clicked by point rather than by component because no reference to it is
        // kept.
        Mouse.Click(cook, At(5f));
        Click(pot);
        // The finished pot swaps for the stew, the player camera returns and the cursor locks.
        Assert.True(pot.replacement.activeSelf && !pot.gameObject.activeSelf && bread.effect.isPlaying);
        Assert.True(rig.camera.gameObject.activeSelf && !cook.gameObject.activeSelf && Screen.lockCursor);
        scene.Run(0.5f);
        // The Vertical axis set earlier now moves the player forward, within half a second.
        Assert.True(rig.player.transform.position.z > 0f);
    }

    [Fact]
    public void PotAndPlatterTakeWhatTheyAreGivenAndTheOvenCooksWhatEntersIt()
    {
        Kitchen();
        CookingIngredient carrot = Ingredient("Carrot", -1f);
        CookingIngredient bun = Ingredient("Bun", -3f);
        bun.gameObject.AddComponent<CookingOvenRoasting>();
        // An oven trigger sits at the hand, so anything carried to the hand is inside it and the
        // bun starts to blend.
        scene.Box<CookingOven>(hand.position, 1f, true);
        GameObject steam = Stove(2);
        meltingPot pot = Pot(1f, steam.transform.parent, "Carrot");
        pot.resultantName = "Soup";
        meltingPlatter plate = Thing("Plate", 6f).AddComponent<meltingPlatter>();
        plate.labelName = "Plate";
        plate.resultantLabelName = "Burger";
        CookingMarker bunPlace = Marker("Bun", 5f, plate.transform);
        Cook(steam);

        Click(bun);
        scene.Run(3f);
        Assert.True(bun.renderer.material.GetFloat("_Blend") > 0f);
        // The bun is not in the pot's recipe, so it splashes instead of going in.
        Click(pot);
        Assert.True(bun.effect.isPlaying);
        // Escape sends the held carrot home.
        Click(carrot);
        scene.Press(KeyCode.Escape);
        scene.Run(3f);
        Assert.Equal(At(-1f), carrot.transform.position);
        Click(carrot);
        Click(pot);
        scene.Run(4f);
        // One placement against placeCount 2 leaves the steam off.
        Assert.True(carrot.transform.position == pot.transform.position && !steam.activeSelf);

        // The pot still shows its labelName after taking the carrot, and clicking it then carries
        // the pot to the hand.
        Assert.Equal("Stew Pot", Hover(1f));
        Click(pot);
        scene.Run(3f);
        Assert.Equal(hand.position, pot.transform.position);

        Assert.Equal("Plate", Hover(6f));
        Click(bun);
        Click(bunPlace);
        scene.Run(3f);
        // Placing the bun on its marker turns the plate's label into resultantLabelName, and the
        // plate can then be carried.
        Assert.Equal("Burger", Hover(6f));
        Click(plate);
        scene.Run(3f);
        Assert.Equal(hand.position, plate.transform.position);
    }

    [Fact]
    public void PuzzleCameraSwitchesInsideTheTriggerAndOnARayAtAPuzzle()
    {
        Kitchen();
        // The activator trigger sits at the origin, where the player stands, so a click inside it
        // switches to the puzzle camera.
        CookCamActivator activator = scene.Box<CookCamActivator>(Vector3.zero, 1f, true);
        GameObject puzzleCam = activator.puzzleCam = cook.gameObject;
        CookingIngredient carrot = Ingredient("Carrot", -1f);
        meltingPot pot = Pot(1f, null, "Carrot");
        pot.playercam = rig.player.gameObject;
        pot.replacement = scene.Add("Soup");
        pot.finalEffect = scene.Add<ParticleSystem>("Burst");
        Leave(pot);
        scene.Start();
        pot.replacement.SetActive(false);
        // Clicking through the player camera inside the trigger hides the player, shows the puzzle
        // camera and unlocks the cursor. Escape reverses all three.
        Mouse.Click(rig.camera, Vector3.forward);
        Assert.True(puzzleCam.activeSelf && !rig.player.gameObject.activeSelf && !Screen.lockCursor);
        scene.Press(KeyCode.Escape);
        Assert.True(!puzzleCam.activeSelf && rig.player.gameObject.activeSelf && Screen.lockCursor);
        // Cooking entered at the counter ends with the soup and the player back.
        Mouse.Click(rig.camera, Vector3.forward);
        Click(carrot);
        Click(pot);
        // Finishing the one-ingredient recipe shows the soup, plays the final burst and restores
        // the player with the cursor locked.
        Assert.True(pot.replacement.activeSelf && pot.finalEffect.isPlaying && !puzzleCam.activeSelf && rig.player.gameObject.activeSelf && Screen.lockCursor);

        // The trigger is switched off so the next switch can only come from objectCheck's ray.
        activator.gameObject.SetActive(false);
        objectCheck check = rig.camera.gameObject.AddComponent<objectCheck>();
        check.fps = rig.player.gameObject;
        check.puzzleCam = puzzleCam;
        GameObject vase = new GameObject("Vase");
        vase.tag = "Puzzle";
        // The vase stays at the origin, and its collider is offset three units forward so the
        // click's ray from the player camera meets it.
        vase.AddComponent<BoxCollider>().center = new Vector3(0f, 0.8f, 3f);
        Mouse.Click(rig.camera, Vector3.forward);
        Assert.True(puzzleCam.activeSelf && !rig.player.gameObject.activeSelf);
    }
}
