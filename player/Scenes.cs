/*
 * Builds the game's scenes in code, creating objects and filling the fields the game's scripts
 * read. Register gives Engine the three builders, and Engine runs one when that scene loads. While
 * a builder runs, Engine holds back Awake and OnEnable, so every field set here is in place before
 * the scripts first run. Engine activates the new root objects afterwards. Panel keeps the hidden
 * panels it makes in Panels for Program's open, close and look, and Cell places board cells for
 * both Main and Program's drag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's three scenes from its own components, wired as the Unity scenes hold them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Holds every panel made by Panel across scene loads, in creation order. Destroyed entries
    /// stay until the next Panel call drops them, so readers skip them with a bool test.
    /// </summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();

    /// <summary>
    /// Copied in this order into SoundManager.sounds as empty clips that carry only a name, which
    /// AudioSource prints when played.
    /// </summary>
    static readonly string[] Clips =
    {
        "Click", "Sound1", "Fail", "PickUp", "Drop", "Return", "Star1", "Star2", "Star3", "PopUp", "Sound10", "EndWheel"
    };

    public static void Register()
    {
        // Clearing first lets Register run again after an Engine reset without old panels.
        // Engine.Scene replaces a builder of the same name.
        Panels.Clear();
        Engine.Scene("Loading", BuildLoading);
        Engine.Scene("Home", BuildHome);
        Engine.Scene("Main", BuildMain);
    }

    public static Vector3 Cell(int row, int col)
    {
        // Columns step 1.2 along x from -1.5 and rows step -1.2 along z from 3. Cell(0, 0) is
        // (-1.5, 0, 3) and Cell(4, 2) is (0.9, 0, -1.8).
        return new Vector3(-1.5f + 1.2f * col, 0, 3 - 1.2f * row);
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before SetActive so that activeInHierarchy is judged under the right
        // parent.
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        // On a hidden object the new component's Awake waits until the object is first activated.
        return Make(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static GameObject Panel(string name, Transform parent, bool popUp = true)
    {
        // Every panel starts hidden. Only pop-ups get a PlaySound component; the loading panel,
        // level screen, banner and hint panels go without.
        var panel = Make(name, parent, false);
        if (popUp)
        {
            panel.AddComponent<PlaySound>();
        }
        // Drops panels destroyed by an earlier scene load, so the list does not grow with each
        // load.
        Panels.RemoveAll(p => !p);
        Panels.Add(panel);
        return panel;
    }

    static Image[] Stars(Transform parent, Sprite sprite)
    {
        // Star1 to Star3 become children of parent and share one sprite, which may be null.
        return Enumerable.Range(1, 3).Select(i =>
        {
            var star = Add<Image>("Star" + i, parent);
            star.sprite = sprite;
            return star;
        }).ToArray();
    }

    static AudioSource Source(GameObject owner, string clip)
    {
        var source = owner.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        return source;
    }

    static void BuildLoading()
    {
        var keeper = Make("GameManager");
        var manager = keeper.AddComponent<GameManager>();
        manager.Loading = Panel("Loading", keeper.transform, false);
        keeper.AddComponent<AdManager>();
        keeper.AddComponent<A_BannerAd>();
        keeper.AddComponent<A_FullScreenAd>();
        keeper.AddComponent<A_RewardedAd>();
        keeper.AddComponent<F_BannerAd>();
        keeper.AddComponent<F_FullScreenAd>();
        keeper.AddComponent<F_RewardBaseAd>();
        keeper.AddComponent<IS_BannerAd>();
        keeper.AddComponent<IS_InterstitialAd>();
        keeper.AddComponent<IS_RewardedAd>();
        keeper.AddComponent<UnityAds>();

        var speaker = Make("SoundManager");
        var sound = speaker.AddComponent<SoundManager>();
        sound.Music = Source(speaker, "Music");
        sound.Sounds = Source(speaker, "Sounds");
        sound.WaterWheel = Source(speaker, "WaterWheel");
        sound.HeartBeat = Source(speaker, "HeartBeat");
        sound.sounds = Clips.Select(name => new AudioClip { name = name }).ToArray();

        Add<SocialScript>("SocialScript");

        var loading = Add<LoadingScene>("LoadingScene");
        loading.LoadingText = Label("LoadingText", loading.transform, "Loading");
    }

    static void BuildHome()
    {
        var home = Add<HomeScreen>("HomeScreen");
        var root = home.transform;

        home.HowtoPlayScreen = Panel("HowToPlay", root);
        // The how-to-play dialog scrolls the ScrollSnapRect on its own panel and has no stars, so
        // Look leaves it out.
        home.HowtoPlayScreen.AddComponent<DialogManager>().scroll = home.HowtoPlayScreen.AddComponent<ScrollSnapRect>();

        home.LevelScreen = Panel("LevelScreen", root, false);
        var blank = new Sprite { name = "BlankStar" };
        var filled = new Sprite { name = "FilledStar" };
        // Makes fifty level buttons with only level 1 open; every other level gets IsLocked and an
        // active Lock child. All buttons share the two sprites, and every star starts blank.
        for (int n = 1; n <= 50; n++)
        {
            var button = Add<LevelData>("Level" + n, home.LevelScreen.transform);
            button.LevelNo = n;
            button.IsLocked = n != 1;
            button.Img_Stars = Stars(button.transform, blank);
            button.txtLevelNo = Label("txtLevelNo", button.transform, "").gameObject;
            button.Lock = Make("Lock", button.transform, n != 1);
            button.FilledStar = filled;
        }

        home.SettingsScreen = Panel("SettingsScreen", root);
        home.ResetGameScreen = Panel("ResetGameScreen", root);
        home.QuitScreen = Panel("QuitScreen", root);
        home.BannerPanel = Panel("BannerPanel", root, false);
    }

    static void BuildMain()
    {
        // Made first so that Camera.main, which returns the first active Camera, finds it.
        Add<Camera>("Main Camera");

        var screen = Add<MainScreen>("MainScreen");
        var root = screen.transform;
        screen.SettingScreen = Panel("SettingScreen", root);
        screen.ResetScreen = Panel("ResetScreen", root);
        screen.LevelWinScreen = Panel("LevelComplete", root);
        var dialog = screen.LevelWinScreen.AddComponent<DialogManager>();
        var winStars = Stars(screen.LevelWinScreen.transform, null);
        dialog.star1 = winStars[0];
        dialog.star2 = winStars[1];
        dialog.star3 = winStars[2];
        dialog.stampAnim = Add<Animation>("Stamp", screen.LevelWinScreen.transform);
        dialog.stampAnim.enabled = false;
        screen.FailScreen = Panel("LevelFail", root);
        screen.OutOfMoveScreen = Panel("OutOfMoves", root);
        screen.PauseScreen = Panel("PauseScreen", root);
        screen.InfoScreen = Panel("InfoScreen", root);

        var creator = Add<LevelCreator>("LevelCreator");
        var board = Make("Board");
        creator.AllBlocks = new Block[25];
        for (int i = 0; i < 25; i++)
        {
            // Blocks are named row_col and filled row by row. Index 7 is "1_2" at (0.9, 0, 1.8).
            var block = Add<Block>(i / 5 + "_" + i % 5, board.transform);
            block.transform.position = Cell(i / 5, i % 5);
            block.blockType = BlockType.Usable;
            creator.AllBlocks[i] = block;
        }
        // Every cell but 4_2, the starter's cell, gets a hidden Hint child.
        foreach (var block in creator.AllBlocks.Where(b => b.name != "4_2"))
        {
            block.HintBlock = Make("Hint", block.transform, false);
        }
        // Orders blocks by squared grid distance from 4_2, (row-4)^2 + (col-2)^2. 4_2 comes first
        // at 0, then 3_2, 4_1 and 4_3 at 1, and 0_0 and 0_4 come last at 20. OrderBy keeps ties in
        // row-major order. It reads digits from the names set above.
        creator.CheckBlockInSequence = creator.AllBlocks
            .OrderBy(b => (int)(b.name[0] - '4') * (b.name[0] - '4') + (b.name[2] - '2') * (b.name[2] - '2')).ToArray();

        // Index 22 is row 4, column 2, the cell named 4_2.
        var starterCell = creator.AllBlocks[22];
        starterCell.blockType = BlockType.NotUsable;
        creator.startBlock = Add<ShapeBlock>("StarterWheel");
        creator.startBlock.shapeType = ShapeType.StarterWheel;
        creator.startBlock.OneWheel = Make("Wheel", creator.startBlock.transform);
        // The starter sits 0.5 above its cell, and cell and piece point at each other through
        // Parent and child.
        creator.startBlock.transform.position = new Vector3(starterCell.transform.position.x, 0.5f, starterCell.transform.position.z);
        creator.startBlock.Parent = starterCell;
        starterCell.child = creator.startBlock;
        starterCell.IsFilled = true;

        var shapes = new[]
        {
            ShapeType.StraightPath, ShapeType.DoubleVertical, ShapeType.DoubleHorizontal, ShapeType.TopLeft,
            ShapeType.TopRight, ShapeType.BottomLeft, ShapeType.BottomRight
        };
        // Makes one template piece per shape other than the starter wheel. The two double shapes
        // get two wheels and the rest get one.
        creator.ShapeBlocks = shapes.Select(shape =>
        {
            var piece = Add<ShapeBlock>(shape.ToString());
            piece.shapeType = shape;
            piece.gameObject.AddComponent<MeshCollider>();
            if (shape == ShapeType.DoubleVertical || shape == ShapeType.DoubleHorizontal)
            {
                piece.TwoWheels = new[] { Make("Wheel1", piece.transform), Make("Wheel2", piece.transform) };
            }
            else
            {
                piece.OneWheel = Make("Wheel", piece.transform);
            }
            // MakePrefab takes the template and its children out of Engine's lists and marks them
            // as assets, so they are never found, updated or activated. Only Instantiate copies
            // take part in play.
            Engine.MakePrefab(piece.gameObject);
            return piece;
        }).ToArray();
        creator.ShapesParent = Make("Shapes");
        creator.endBlock = Add<EndBlock>("EndBlock");

        creator.txtMoves = Label("txtMoves", null, "");
        creator.txtLevelNo = Label("txtLevelNo", null, "");
        creator.Loader = Add<Image>("Loader");
        var star = new Sprite { name = "Star" };
        // The effects share the "Star" sprite, and BlankStar is a separate object, so Look reads
        // them lit until the game sets BlankStar on them.
        creator.StarEffects = Enumerable.Range(1, 3).Select(i =>
        {
            var effect = Add<Image>("StarEffect" + i);
            effect.sprite = star;
            Make("Sparkle", effect.transform, false);
            return effect.gameObject;
        }).ToArray();
        creator.BlankStar = new Sprite { name = "BlankStar" };
        creator.HintPanel = Panel("HintPanel", null, false);
        creator.CameraHint = new[] { Panel("CameraHint1", null, false), Panel("CameraHint2", null, false) };
        // The creator shares the very panels made for MainScreen.
        creator.SettingScreen = screen.SettingScreen;
        creator.ResetScreen = screen.ResetScreen;
        creator.PauseScreen = screen.PauseScreen;

        var player = Make("Player");
        // x 0.9 is the x of column 2 in Cell.
        player.transform.position = new Vector3(0.9f, 2, 5.5f);
        creator.player = player.AddComponent<Animator>();
        var body = player.AddComponent<Collider>();
        Make("Ghost", player.transform, false);
        var winPoint = Add<WinChecker>("WinPoint");
        var failPoint = Add<WinChecker>("FailPoint");
        // No physics fires triggers, so the animator stands in. One second after the game plays
        // "idel_hanging", WinPoint gets OnTriggerEnter with the player's collider, and "dead" does
        // the same to FailPoint. The timer belongs to the Animator, so it is dropped if that is
        // destroyed first.
        creator.player.SetClip("idel_hanging", 1f, () => winPoint.gameObject.SendMessage("OnTriggerEnter", body));
        creator.player.SetClip("dead", 1f, () => failPoint.gameObject.SendMessage("OnTriggerEnter", body));

        Add<Rotation>("WaterWheel").rotationAxis = RotationAxis.Xaxis;
    }
}
