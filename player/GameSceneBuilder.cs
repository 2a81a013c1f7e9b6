/*
 * Builds the game scene's object tree in one pass. It starts a fresh scene, adds the singletons,
 * and registers bubble, cannon and kid prefabs by ID with BubblePrefabManager. Then comes the
 * GameplayController with its board, bubble positions and HUD texts, and after it the effects,
 * shop, boosters, lanterns, power-up meter and pause panel. The order of the later builders
 * matters: BuildLanterns reads gameplay.booster and shop.buyBoosterIcon, so BuildShop and
 * BuildBoosters must run first.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The GameScene as the Unity scene and its prefabs would hold it, wired as the inspector would. The
/// board's top-left cell is at (-2.58, 4.2) in the world; the loaded bubble sits at (0, -3.8), which
/// is screen pixel (240, 96) on the 480 x 800 screen.
/// </summary>
public static class GameSceneBuilder
{
    /// <summary>
    /// Order matters: BuildBoosters gives indices 0 to 3 to the rainbow, super-aim, super-swap and
    /// dragon buttons, and indices 4 to 6 to the three anti- buttons, which start inactive.
    /// </summary>
    public static readonly string[] BoosterButtons = { "RainbowBubble", "SuperAim", "SuperSwap", "DragonEgg", "AntiBadboon", "AntiDeath", "AntiLanternDrain" };

    public static void Build()
    {
        BeginScene();
        var manager = Add<GameManager>("GameManager");

        // Bubble prefabs: the bubble itself and the art of every type and part, by ID.
        GameObject bubblePrefab = Prefab("Bubble", typeof(Bubble), typeof(MovingQueue), typeof(CircleCollider2D));
        // The Bubble's movingQueue points at the MovingQueue on the same prefab object, so the
        // Bubble and its queue are set up together.
        bubblePrefab.GetComponent<Bubble>().movingQueue = bubblePrefab.GetComponent<MovingQueue>();
        // BUBBLE_RADIUS is the board's cell spacing (0.43, as 6 x 0.43 = 2.58), so a radius of
        // 0.215 gives a collider whose diameter equals one cell.
        bubblePrefab.GetComponent<CircleCollider2D>().radius = Bubble.BUBBLE_RADIUS / 2;
        var prefabs = Add<BubblePrefabManager>("BubblePrefabManager");
        // Adds one id-to-prefab entry per call; the list below adds each ID once.
        void Part(int id, GameObject prefab) => prefabs.prefabs.Add(new BubblePrefabManager.Entry { id = id, prefab = prefab });
        // The IDs are not contiguous; each pairs an ID with a placeholder art prefab of that name.
        foreach (var (id, name) in new[] { (0, "Blue"), (1, "Red"), (2, "Yellow"), (3, "Green"), (69, "Purple"), (70, "Pink"),
            (5, "FirePart"), (6, "WaterPart"), (7, "VinePart"), (8, "SunPart"), (9, "RainbowPart"), (15, "DragonPart"),
            (12, "Frozen"), (13, "Death"), (16, "Chain"), (19, "Lock"), (64, "Drain"), (65, "Gift"), (200, "Badboon"), (300, "AddShot") })
            Part(id, Art(name));
        GameObject cannon = Art("Cannon");
        // The barrel is parented under the cannon prefab, which sits under the inactive Prefabs
        // root, so it belongs to the prefab rather than the live scene.
        var cannonManager = SceneArt("CannonBarrel", cannon.transform).AddComponent<CannonBubbleManager>();
        // SceneArt adds an Animator to the barrel, so this lookup finds it on the barrel itself.
        cannonManager.anim = cannonManager.GetComponent<Animator>();
        Part(78, cannon);
        GameObject kidPrefab = Prefab("Kid", typeof(Kid));
        // Children keeps creation order: index 0 is KidInBubble and index 1 is KidFlying, each a
        // MeshRenderer object with a SkeletonAnimation.
        kidPrefab.GetComponent<Kid>().Children = new[] { "KidInBubble", "KidFlying" }
            .Select(n => Obj(n, kidPrefab.transform, typeof(MeshRenderer)).AddComponent<SkeletonAnimation>()).ToArray();
        Part(100, kidPrefab);
        prefabs.giftExplosion = Art("GiftExplosion");
        prefabs.face = Art("KidFace");
        prefabs.face.AddComponent<MovingQueue>();
        prefabs.Particle = Art("KidParticle");
        prefabs.LanternFill = Art("LanternFill");
        prefabs.RedParticle = Particle("RedParticle");
        prefabs.BlueParticle = Particle("BlueParticle");
        prefabs.GreenParticle = Particle("GreenParticle");
        prefabs.YellowParticle = Particle("YellowParticle");

        var sprites = Add<SpriteManager>("SpriteManager");
        // The order Blue, Red, Yellow, Green matches bubble IDs 0 to 3 above, so
        // sprites.bubbles[id] is the sprite for that colour ID.
        sprites.bubbles = new[] { "Blue", "Red", "Yellow", "Green" }.Select(Blank).ToArray();
        // helps and descs are both built from these enum names in the same order, so index i of
        // each refers to the same booster item.
        string[] items = Enum.GetNames(typeof(Configurations.BoosterItem));
        sprites.helps = items.Select(n => Blank("Help" + n)).ToArray();
        sprites.descs = items.Select(n => "What " + n + " does").ToArray();
        sprites.TransparentBubble = Blank("TransparentBubble");

        Audio("GameMusic");

        var tutorial = Add<TutorialController>("TutorialController");
        tutorial.tutorialPanel = Inactive(Label("TutorialPanel", tutorial.transform, "Tap a full lantern to load its element").gameObject);

        Obj("KitList");
        Obj("BabySaved", null, typeof(Animation));
        var birdFly = Add<BirdFly>("BirdFly");
        birdFly.bird = Inactive(Obj("Bird", birdFly.transform, typeof(SkeletonAnimation)));

        // Made before GameplayController, so its container is ready when the level starts.
        var pool = Add<ObjectPool>("ObjectPool");
        pool.objectPrefab = bubblePrefab;

        // Even-row column 6 lies at local x 6 x 0.43 = 2.58, so in the world it sits at x 0,
        // straight above the loaded bubble at (0, -3.8).
        var board = Obj("Board", null, new Vector3(-6 * Bubble.BUBBLE_RADIUS, 4.2f, 0), typeof(BubbleBoard), typeof(GameplayScaler));
        board.GetComponent<GameplayScaler>().scalePolicy = GameplayScaler.ScalePolicy.BOTH_SIDE;

        var gameplay = Add<GameplayController>("GameplayController");
        gameplay._bubbleBoard = board.GetComponent<BubbleBoard>();
        gameplay.BubblePrefab = bubblePrefab;
        // The loaded bubble waits here; the summary gives its screen pixel as (240, 96), which is
        // where a tap at the loaded bubble lands.
        gameplay.PosLoadedPosition = Obj("LoadedPosition", null, new Vector3(0, -3.8f, 0)).transform;
        // This is the same world point as the barrel placed in BuildBoosters.
        gameplay.PosWaitingPosition = Obj("WaitingPosition", null, new Vector3(-1.2f, -4.1f, 0)).transform;
        // The kids counter sits 0.5 above the board's top row at y 4.2.
        gameplay.CFP = Obj("KidsCounter", null, new Vector3(-2.3f, 4.7f, 0));
        gameplay.lanternFillEffect = Inactive(SceneArt("LanternFillEffect", gameplay.transform));
        Transform hud = Obj("HUD", null, typeof(RectTransform)).transform;
        gameplay.scoreText = Label("Score", hud, "0");
        gameplay.shotsText = Label("Shots", hud, "0");
        gameplay.kidsText = Label("Kids", hud, "0/0");
        gameplay.winPanel = Inactive(Label("WinPanel", null, "Level complete").gameObject);
        gameplay.losePanel = Inactive(Label("LosePanel", null, "Out of moves").gameObject);

        var effect = Add<Effect>("Effect");
        effect.gameplayController = gameplay;
        effect.effect = Art("EffectCell");
        effect.CombineFirstEffect = Art("CombineFirstEffect");
        effect.LeafPrefabs = new[] { "Leaf1Green", "Leaf3Green", "Leaf11Green", "Leaf3Red" }.Select(n => Art(n)).ToArray();
        effect.BirdPrefab = Prefab("BirdWings", typeof(SkeletonAnimation));
        effect.Bird2 = Art("BirdSpark");
        effect.bird3 = Art("BirdBubble");
        effect.birds = new[] { Art("BirdFlower1"), Art("BirdFlower2") };
        effect.Crystal = Art("Crystal");
        effect.DragonBurst = Art("DragonBurst");
        effect.Particle = Art("EffectParticle");

        // The shop is built first because both builders below take it; BuildLanterns also reads
        // gameplay.booster, so the assignment on the next line must come before it.
        var shop = BuildShop(hud);
        gameplay.booster = BuildBoosters(gameplay, shop);
        gameplay.bottles = BuildLanterns(gameplay, shop);
        gameplay.powerUp = BuildPowerUp();

        var scene = Add<GameSceneController>("GameSceneController");
        scene.gameplayController = gameplay;
        // The panel is centred at pixel (240, 400), the middle of the 480 x 800 screen, and is 360
        // x 400 pixels.
        scene.pausePanel = Inactive(Panel("PausePanel", null, 240, 400, 360, 400).gameObject);
        Label("Paused", scene.pausePanel.transform, "Paused");
        // PanelPause lives on the controller's own object and is handed the same panel, so both
        // components toggle one object.
        scene.gameObject.AddComponent<PanelPause>().panel = scene.pausePanel;
        Press("PauseButton", hud);

        Add<fpsdisplay1>("FpsDisplay").textui = Label("Fps", hud);
        var squirrel = SceneArt("Squirrel");
        squirrel.transform.position = new Vector3(-3.5f, -2f, 0);
        // The squirrel starts at (-3.5, -2) and its target lies 1.3 to the right on the same
        // height.
        squirrel.AddComponent<SquirrelFaceController>().targetPosition = Obj("SquirrelTarget", null, new Vector3(-2.2f, -2f, 0)).transform;
        SceneArt("RenderedObject").AddComponent<Render>();
    }

    /// <summary>
    /// Art prefab with an EffectSettings component added; it is used for the four coloured
    /// particles.
    /// </summary>
    static GameObject Particle(string name)
    {
        GameObject particle = Art(name);
        particle.AddComponent<EffectSettings>();
        return particle;
    }

    /// <summary>The in-game shop with its store, extra-bubbles and buy-booster popups.</summary>
    static CartController BuildShop(Transform hud)
    {
        var shop = Add<CartController>("Shop");
        // In this scene the shop updates a single coin label, which sits in the HUD.
        shop.coinTexts = new[] { Label("Coins", hud) };
        shop.storePopup = Inactive(Panel("StorePopup", shop.transform, 240, 400, 400, 600).gameObject);
        shop.storeItems = StoreEntries(shop.storePopup.transform);
        shop.addExtraBubblePopup = Inactive(Label("AddExtraBubblePopup", shop.transform, "Add 5 bubbles?").gameObject);
        shop.buyBoosterPopup = Inactive(Panel("BuyBoosterPopup", shop.transform, 240, 400, 360, 300).gameObject);
        // This icon is also handed to the lanterns' BoosterIcon, so the two share one Image.
        shop.buyBoosterIcon = Picture("BoosterIcon", shop.buyBoosterPopup.transform);
        shop.buyBoosterPrice = Label("BoosterPrice", shop.buyBoosterPopup.transform);
        shop.buyBoosterDescription = Label("BoosterDescription", shop.buyBoosterPopup.transform);
        return shop;
    }

    /// <summary>The seven booster buttons, each with its children: 0 a button, 1 the count badge, 2 the empty marker, 3 the count.</summary>
    static BoosterManager BuildBoosters(GameplayController gameplay, CartController shop)
    {
        // Animation is added when the object is created, so the GetComponent two lines down finds
        // it.
        var booster = Obj("BoosterManager", null, typeof(Animation)).AddComponent<BoosterManager>();
        booster.gamePlayController = gameplay;
        booster.anim = booster.GetComponent<Animation>();
        booster.shop = shop;
        GameObject[] buttons = BoosterButtons.Select(name =>
        {
            GameObject button = Obj(name, booster.transform, typeof(RectTransform), typeof(Button));
            Press("Button", button.transform);
            Picture("Badge", button.transform);
            Picture("Empty", button.transform);
            Label("Count", button.transform);
            return button;
        }).ToArray();
        (booster.rainBow, booster.superAim, booster.superSwap, booster.dragonBubble) = (buttons[0], buttons[1], buttons[2], buttons[3]);
        booster.antiBadboon = Inactive(buttons[4]);
        booster.antiDeath = Inactive(buttons[5]);
        booster.antiLaternDrain = Inactive(buttons[6]);
        // Index 0 is the swapped barrel and index 1 the normal one; the barrel starts with index
        // 1.
        booster.sprites = new[] { Blank("BarrelSwapped"), Blank("Barrel") };
        booster.barrel = SceneArt("Barrel");
        // This matches the gameplay waiting position, so the barrel sits where the next bubble
        // waits.
        booster.barrel.transform.position = new Vector3(-1.2f, -4.1f, 0);
        booster.barrel.GetComponent<SpriteRenderer>().sprite = booster.sprites[1];
        booster.movingQueue = booster.barrel.AddComponent<MovingQueue>();
        return booster;
    }

    /// <summary>The four lanterns (shown by the level's rates), their water, effects and particles.</summary>
    static Bottle BuildLanterns(GameplayController gameplay, CartController shop)
    {
        var bottle = Add<Bottle>("Lanterns");
        bottle.gamePlayController = gameplay;
        bottle.booster = gameplay.booster;
        bottle.BoosterIcon = shop.buyBoosterIcon;
        bottle.lastEffect = Inactive(SceneArt("LastEffect", bottle.transform));
        // This order differs from the bubble sprite order; each pass fills seven fields by name,
        // e.g. for Red: bottleRed, redAnim, redWater, redLight, redEffect, ParticleRed and
        // RedDrainExplosion.
        foreach (string colour in new[] { "Red", "Blue", "Green", "Yellow" })
        {
            GameObject lantern = Inactive(Obj("Lantern" + colour, bottle.transform, typeof(RectTransform), typeof(Animation)));
            Set(bottle, "bottle" + colour, lantern);
            Set(bottle, colour.ToLower() + "Anim", lantern.GetComponent<Animation>());
            // The water image starts at fill 0, so a lantern shows empty until it is filled.
            Set(bottle, colour.ToLower() + "Water", Picture("Water", lantern.transform, 0f));
            Set(bottle, colour.ToLower() + "Light", (RectTransform)Obj("Light", lantern.transform, typeof(RectTransform)).transform);
            Set(bottle, colour.ToLower() + "Effect", Inactive(SceneArt(colour + "Effect", bottle.transform)));
            Set(bottle, "Particle" + colour, Inactive(SceneArt(colour + "LanternParticle", bottle.transform)));
            Set(bottle, colour + "DrainExplosion", Inactive(SceneArt(colour + "DrainExplosion", bottle.transform)));
        }
        return bottle;
    }

    /// <summary>
    /// Sets a public instance field by exact name through reflection. A misspelt name makes
    /// GetField return null, and the call then fails with a NullReferenceException at build time,
    /// not at compile time.
    /// </summary>
    static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

    /// <summary>The power meter (0 to 20), its button and the panel of the four power-ups.</summary>
    static PowerUpController BuildPowerUp()
    {
        var power = Add<PowerUpController>("PowerUp");
        power.PowerFiller = Obj("PowerFiller", power.transform, typeof(RectTransform)).AddComponent<Slider>();
        // The slider keeps its default minimum of 0, so the meter runs from 0 to 20.
        power.PowerFiller.maxValue = 20;
        power.PowerButton = Press("PowerButton", power.transform);
        // The four power-up buttons sit under this panel, so they stay hidden until it is
        // activated.
        power.PowerUpSelectPanel = Inactive(Obj("PowerUpSelectPanel", power.transform, typeof(RectTransform)));
        power.BtnBomb = Press("Bomb", power.PowerUpSelectPanel.transform);
        power.BtnWild = Press("Wild", power.PowerUpSelectPanel.transform);
        power.BtnUpgradeArrow = Press("UpgradeArrow", power.PowerUpSelectPanel.transform);
        power.BtnMoreTurn = Press("MoreTurn", power.PowerUpSelectPanel.transform);
        return power;
    }
}
