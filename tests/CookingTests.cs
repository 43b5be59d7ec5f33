using UnityEngine;
using Xunit;

/// <summary>Mouse use through a camera: pointing at a world point, and a Fire1 click there.</summary>
public static class Mouse
{
    public static void Point(Camera camera, Vector3 at)
    {
        Input.mousePosition = camera.WorldToScreenPoint(at);
        Engine.Frame(Scene.FrameTime);
    }

    public static void Click(Camera camera, Vector3 at)
    {
        Input.mousePosition = camera.WorldToScreenPoint(at);
        Input.PressButton("Fire1");
        Engine.Frame(Scene.FrameTime);
        Input.ReleaseButton("Fire1");
        Engine.Frame(Scene.FrameTime);
    }
}

public class CookingTests
{
    private Scene scene;
    private PlayerRig rig;
    private Camera cook;
    private cookingMama mama;
    private Transform hand;
    private StepManager enter;

    // The kitchen as its scene wires it: the cook camera with its hand at the table, and a chain that
    // flies into it.
    private StepManager Kitchen()
    {
        scene = new Scene();
        rig = scene.Player();
        GameObject cam = scene.Add("Cook Camera", null, new Vector3(0f, 5f, 0f));
        cook = cam.AddComponent<Camera>();
        mama = cam.AddComponent<cookingMama>();
        cam.AddComponent<cookCam>();
        hand = mama.hand = scene.Add("Hand", cam.transform, new Vector3(0f, 3f, 3f)).transform;
        mama.tablePos = scene.Add("Table View", null, cam.transform.position).transform;
        mama.ovenPos = scene.Add("Oven View", null, new Vector3(30f, 5f, 0f)).transform;
        mama.ovenPos.rotation = Quaternion.Euler(0f, 90f, 0f);
        mama.recipePos = scene.Add("Recipe View", null, new Vector3(-4f, 5f, 7f)).transform;
        mama.spice = scene.Add<ParticleSystem>("Spice Dust");
        CookingStep enter = Chain<CookingStep>("Enter Cooking");
        enter.cookCamera = cam.GetComponent<cookCam>();
        this.enter = enter.GetComponent<StepManager>();
        this.enter.lockPlayerMovement = false;
        return this.enter;
    }

    // Starts the scene and flies into the cook camera.
    private void Cook(params GameObject[] hidden)
    {
        scene.Start();
        foreach (GameObject go in hidden)
        {
            go.SetActive(false);
        }
        enter.Play();
        scene.Run(1.1f);
    }

    private T Chain<T>(string name) where T : Step
    {
        GameObject go = scene.Add(name);
        StepManager manager = go.AddComponent<StepManager>();
        T step = go.AddComponent<T>();
        manager.initialStep = step;
        return step;
    }

    private GameObject Thing(string name, string tag, float x, Transform parent = null)
    {
        GameObject go = scene.Add(name, parent, new Vector3(x, 5f, 10f));
        go.tag = tag;
        go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
        return go;
    }

    private CookingIngredient Ingredient(string name, float x)
    {
        CookingIngredient item = Thing(name, "cookitem", x).AddComponent<CookingIngredient>();
        item.gameObject.AddComponent<Renderer>();
        item.effect = scene.Add<ParticleSystem>(name + " Splash");
        return item;
    }

    private CookingMarker Marker(string name, float x, Transform parent = null)
    {
        GameObject go = Thing(name, "place", x, parent);
        go.AddComponent<ParticleSystem>();
        return go.AddComponent<CookingMarker>();
    }

    private meltingPot Pot(float x, Transform parent, params string[] recipe)
    {
        meltingPot pot = Thing("Pot", "meltingpot", x, parent).AddComponent<meltingPot>();
        pot.labelName = "Stew Pot";
        pot.recipes = System.Array.ConvertAll(recipe, n => new meltingPot.Ingredient { ingredientName = n });
        pot.cookingmama = cook.gameObject;
        pot.playercam = rig.camera.gameObject;
        return pot;
    }

    private string Hover(Vector3 at)
    {
        Mouse.Point(cook, at);
        return rig.PromptText;
    }

    [Fact]
    public void CookingFromEntryToTheFinishedStew()
    {
        StepManager enter = Kitchen();
        CookingIngredient meat = Ingredient("Meat", -1f);
        CookingOvenRoasting roast = meat.gameObject.AddComponent<CookingOvenRoasting>();
        roast.resultantName = "Roast";
        roast.resultantLabelName = "Roast Meat";
        roast.cookRate = 0.5f;
        meat.labelName = "Raw Meat";
        CookingMarker marker = Marker("Meat", 1f);
        Transform recipe = Thing("Recipe", "parchment", -4f).transform;
        GameObject stove = scene.Add("Stove");
        CookingDone done = stove.AddComponent<CookingDone>();
        done.placeCount = 1;
        GameObject steam = scene.Add("Steam");
        ActivateGameObjectStep showSteam = Chain<ActivateGameObjectStep>("Steam Up");
        showSteam.gameObjects = new[] { steam };
        done.finishEvent = showSteam.GetComponent<StepManager>();
        meltingPot pot = Pot(3f, stove.transform, "Roast", "Salt");
        pot.replacement = scene.Add("Stew");
        CookingStep leave = Chain<CookingStep>("Leave Cooking");
        leave.cookCamera = enter.initialStep.GetComponent<CookingStep>().cookCamera;
        leave.startCooking = false;
        pot.step = leave.GetComponent<StepManager>();
        Transform salt = Thing("Salt", "spice", 5f).transform;
        salt.gameObject.AddComponent<Renderer>().material.color = Color.white;
        scene.Start();
        steam.SetActive(false);
        pot.replacement.SetActive(false);

        enter.Play();
        scene.Run(1.1f);
        Assert.Equal(new Vector3(0f, 5f, 0f), cook.transform.position);
        Assert.False(rig.camera.gameObject.activeSelf);
        Assert.False(Screen.lockCursor);
        Input.SetAxis("Vertical", 1f);
        scene.Run(0.2f);
        Input.SetAxis("Vertical", 0f);
        Assert.Equal(Vector3.zero, rig.player.transform.position);

        scene.Press(KeyCode.Space);
        scene.Run(2f);
        Assert.Equal(mama.ovenPos.position, cook.transform.position);
        Assert.Equal(90f, cook.transform.eulerAngles.y, 1);
        scene.Press(KeyCode.Space);
        scene.Run(2f);
        Assert.Equal(mama.tablePos.position, cook.transform.position);

        Assert.Equal("Recipe\n(Click to zoom)", Hover(recipe.position));
        Mouse.Click(cook, recipe.position);
        scene.Run(2f);
        Assert.Equal(mama.recipePos.position, cook.transform.position);
        Mouse.Click(cook, recipe.position);
        scene.Run(2f);
        Assert.Equal(mama.tablePos.position, cook.transform.position);

        Assert.Equal("Raw Meat", Hover(meat.transform.position));
        Mouse.Click(cook, meat.transform.position);
        Assert.True(marker.effect.isPlaying);
        scene.Run(3f);
        Assert.Equal(hand.position, meat.transform.position);
        Mouse.Click(cook, marker.transform.position);
        scene.Run(3f);
        Assert.Equal(marker.transform.position, meat.transform.position);
        Assert.False(marker.effect.isPlaying);
        scene.Run(1f);
        Assert.InRange(meat.renderer.material.GetFloat("_Blend"), 0.4f, 0.6f);
        scene.Run(1.1f);
        Assert.Equal("Roast Meat", Hover(meat.transform.position));

        Mouse.Click(cook, meat.transform.position);
        scene.Run(3f);
        Mouse.Click(cook, pot.transform.position);
        scene.Run(3f);
        Assert.Equal(pot.transform.position, meat.transform.position);
        Assert.True(steam.activeSelf);

        Mouse.Click(cook, salt.position);
        Assert.True(mama.spice.isPlaying);
        Mouse.Click(cook, pot.transform.position);
        Assert.True(pot.replacement.activeSelf);
        Assert.False(pot.gameObject.activeSelf);
        Assert.False(cook.gameObject.activeSelf);
        Assert.True(rig.camera.gameObject.activeSelf);
        Assert.True(Screen.lockCursor);
        scene.Run(1.1f);
        Input.SetAxis("Vertical", 1f);
        scene.Run(0.2f);
        Assert.True(rig.player.transform.position.z > 0f);
    }

    [Fact]
    public void KnifeTakesThePlaceOfTheHeldItemAndCutsOnRelease()
    {
        Kitchen();
        CookingIngredient bread = Ingredient("Bread", -1f);
        mama.knife = Ingredient("Knife", -3f);
        mama.knife.tag = "knife";
        Knifed onion = Thing("Onion", "Untagged", 1f).AddComponent<Knifed>();
        onion.replacement = scene.Add("Sliced Onion");
        Cook(onion.replacement);
        Vector3 home = bread.transform.position;

        Mouse.Click(cook, onion.transform.position);
        Assert.True(onion.gameObject.activeSelf);
        Mouse.Click(cook, bread.transform.position);
        scene.Run(3f);
        Mouse.Click(cook, mama.knife.transform.position);
        scene.Run(3f);
        Assert.Equal(home, bread.transform.position);
        Assert.Equal(hand.position, mama.knife.transform.position);
        Input.mousePosition = cook.WorldToScreenPoint(onion.transform.position);
        Input.PressButton("Fire1");
        scene.Run(0.1f);
        Assert.True(onion.gameObject.activeSelf);
        Input.ReleaseButton("Fire1");
        scene.Run(0.1f);
        Assert.False(onion.gameObject.activeSelf);
        Assert.True(onion.replacement.activeSelf);
        Mouse.Click(cook, hand.position);
        scene.Run(3f);
        Assert.Equal(new Vector3(-3f, 5f, 10f), mama.knife.transform.position);
    }

    [Fact]
    public void PotRejectsWrongItemsAndCountsEachAddedOneOnce()
    {
        Kitchen();
        CookingIngredient carrot = Ingredient("Carrot", -1f);
        CookingIngredient rock = Ingredient("Rock", -3f);
        GameObject stove = scene.Add("Stove");
        CookingDone done = stove.AddComponent<CookingDone>();
        done.placeCount = 2;
        GameObject steam = scene.Add("Steam");
        ActivateGameObjectStep showSteam = Chain<ActivateGameObjectStep>("Steam Up");
        showSteam.gameObjects = new[] { steam };
        done.finishEvent = showSteam.GetComponent<StepManager>();
        meltingPot pot = Pot(1f, stove.transform, "Carrot");
        pot.resultantName = "Soup";
        meltingPot bowl = Pot(3f, null, "Soup", "Pepper");
        GameObject glow = bowl.recipes[0].effect = scene.Add("Soup Glow");
        Cook(steam, glow);

        Mouse.Click(cook, rock.transform.position);
        Mouse.Click(cook, pot.transform.position);
        Assert.True(rock.effect.isPlaying);
        Mouse.Click(cook, carrot.transform.position);
        Mouse.Click(cook, pot.transform.position);
        Assert.False(carrot.effect.isPlaying);
        scene.Run(4f);
        Assert.Equal(pot.transform.position, carrot.transform.position);
        Assert.False(steam.activeSelf);

        Mouse.Click(cook, pot.transform.position);
        scene.Run(3f);
        Assert.Equal(hand.position, pot.transform.position);
        Mouse.Click(cook, bowl.transform.position);
        Assert.True(glow.activeSelf);
        Assert.Equal(hand.position, pot.transform.position);
    }

    [Fact]
    public void PlatterBecomesAnIngredientOnceFullAndTheOvenCooksWhatEntersIt()
    {
        Kitchen();
        CookingIngredient bun = Ingredient("Bun", -1f);
        CookingIngredient patty = Ingredient("Patty", -3f);
        meltingPlatter plate = Thing("Plate", "Untagged", 4f).AddComponent<meltingPlatter>();
        plate.collider.enabled = false;
        plate.labelName = "Plate";
        plate.resultantName = "Burger";
        plate.resultantLabelName = "Burger Plate";
        CookingMarker bunPlace = Marker("Bun", 0f, plate.transform);
        CookingMarker pattyPlace = Marker("Patty", 2f, plate.transform);
        CookingIngredient bread = Ingredient("Bread", -5f);
        CookingOvenRoasting roast = bread.gameObject.AddComponent<CookingOvenRoasting>();
        GameObject oven = scene.Add("Oven", null, hand.position);
        oven.AddComponent<BoxCollider>().isTrigger = true;
        oven.AddComponent<CookingOven>();
        Cook();

        Mouse.Click(cook, bun.transform.position);
        Mouse.Click(cook, bunPlace.transform.position);
        Mouse.Click(cook, patty.transform.position);
        Mouse.Click(cook, pattyPlace.transform.position);
        scene.Run(3.1f);
        Assert.Equal("Burger Plate", Hover(plate.transform.position));
        Mouse.Click(cook, plate.transform.position);
        scene.Run(3f);
        Assert.Equal(hand.position, plate.transform.position);

        Mouse.Click(cook, plate.transform.position);
        Mouse.Click(cook, bread.transform.position);
        scene.Run(3f);
        Assert.True(bread.renderer.material.GetFloat("_Blend") > 0f);
    }

    [Fact]
    public void PromptNamesRecipeKnifePlatterPotThenIngredient()
    {
        Kitchen();
        Thing("Scroll", "parchment", -4f).AddComponent<meltingPot>();
        Ingredient("Cleaver", -2f).tag = "knife";
        meltingPlatter tray = Thing("Tray", "Untagged", 0f).AddComponent<meltingPlatter>();
        tray.labelName = "Tray";
        tray.gameObject.AddComponent<meltingPot>();
        Pot(2f, null).gameObject.AddComponent<CookingIngredient>().labelName = "Kettle";
        Ingredient("Egg", 4f).labelName = "Egg";
        Cook();

        Assert.Equal("Recipe\n(Click to zoom)", Hover(new Vector3(-4f, 5f, 10f)));
        Assert.Equal("Knife", Hover(new Vector3(-2f, 5f, 10f)));
        Assert.Equal("Tray", Hover(new Vector3(0f, 5f, 10f)));
        Assert.Equal("Stew Pot", Hover(new Vector3(2f, 5f, 10f)));
        Assert.Equal("Egg", Hover(new Vector3(4f, 5f, 10f)));
        scene.Run(1f);
        Assert.Equal(1f, rig.prompt.labels[0].alpha);
        Hover(new Vector3(9f, 5f, 10f));
        scene.Run(1f);
        Assert.Equal(0f, rig.prompt.labels[0].alpha, 3);
    }

    [Fact]
    public void PuzzleCameraSwitchesInsideTheTriggerAndOnARayAtAPuzzle()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        CookCamActivator activator = scene.Add("Table Trigger").AddComponent<CookCamActivator>();
        activator.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        activator.puzzleCam = scene.Add("Puzzle Camera");
        scene.Start();
        activator.puzzleCam.SetActive(false);
        Input.PressButton("Fire1");
        scene.Run(0.1f);
        Assert.True(activator.puzzleCam.activeSelf);
        Assert.False(rig.player.gameObject.activeSelf);
        Assert.False(Screen.lockCursor);
        scene.Press(KeyCode.Escape);
        Assert.False(activator.puzzleCam.activeSelf);
        Assert.True(rig.player.gameObject.activeSelf);
        Assert.True(Screen.lockCursor);

        scene = new Scene();
        rig = scene.Player();
        objectCheck check = rig.camera.gameObject.AddComponent<objectCheck>();
        check.fps = rig.player.gameObject;
        check.puzzleCam = scene.Add("Puzzle Camera");
        GameObject vase = scene.Add("Vase", null, new Vector3(0f, 0.8f, 3f));
        vase.AddComponent<BoxCollider>();
        scene.Start();
        Input.PressButton("Fire1");
        scene.Run(0.1f);
        Assert.False(check.puzzleCam.activeSelf);
        Input.ReleaseButton("Fire1");
        vase.tag = "Puzzle";
        scene.Run(0.1f);
        Input.PressButton("Fire1");
        scene.Run(0.1f);
        Assert.True(check.puzzleCam.activeSelf);
        Assert.False(rig.player.gameObject.activeSelf);
    }
}
