// Unity's part: the levels and prefabs that the game's scene and prefab files would hold, built in
// the engine stand-in. The example and the tests build their levels here. Pieces are blank
// placeholders: a collider, a sprite renderer and the tag the scripts test.
using System.Collections.Generic;
using System.IO;
using Cross.WebService;
using UnityEngine;

public static class Levels {
    public const float BallSpeed = 3f;
    /// <summary>
    /// Each tag names a drop: Game makes one prefab per tag, Block wires it into BlockBase's field
    /// "item." plus the lower-case tag ("Expand" gives "item.expand"), and Program's Play treats
    /// any child of the Game root with one of these tags as a drop to touch against the paddle.
    /// </summary>
    public static readonly string[] DropTags = { "Expand", "Division", "Adsorption", "Up", "Penetration", "Emergence", "Attack" };

    /// A stage file: 16 lines of 9 characters, one a cell.
    public static BlockDataSet LoadStage(string path) {
        // The whole file becomes a single BlockData whose id is the file name without its
        // extension ("Stage.txt" gives "Stage"), so the set holds one stage.
        BlockDataSet stage = ScriptableObject.CreateInstance<BlockDataSet>();
        stage.Add(new BlockData { m_id = Path.GetFileNameWithoutExtension(path), m_placement = File.ReadAllLines(path) });
        return stage;
    }

    /// The first scene: SceneManager and the Title level; Title and Game load by name from then on.
    public static void Start(BlockDataSet stage) {
        // Each level is registered as a builder run on a load by name; the Game builder closes
        // over the one stage, so every load of Game lays out that same stage.
        Engine.RegisterLevel(Scene.Title.ToString(), () => Title());
        Engine.RegisterLevel(Scene.Game.ToString(), () => Game(stage));
        // The SceneManager is built only here, in the first scene, and by neither registered
        // builder, so a later load of Title does not make another one.
        Engine.Build(() => {
            Manager();
            Title();
        });
    }

    public static SceneManager Manager() {
        var root = new GameObject("SceneManager");
        SceneManager manager = root.AddComponent<SceneManager>();
        GameObject scenePool = Child(root, "ScenePool");
        GameObject effectPool = Child(root, "EffectPool");
        Engine.Set(manager, "scenePool", scenePool);
        Engine.Set(manager, "effectPool", effectPool);
        // The three effects go into the list in this order: FadeOut, InitIn, InitOut.
        Engine.Set(manager, "sceneEffect", new List<SceneEffectBase> {
            Effect<SceneEffectFadeOut>(effectPool, true),
            Effect<SceneEffectInitIn>(effectPool, true),
            Effect<SceneEffectInitOut>(effectPool, false),
        });
        return manager;
    }

    /// <summary>
    /// Each effect sits on its own child of the pool, named after its type; only the fading kinds
    /// get a UISprite and a speed of 0.1 a frame.
    /// </summary>
    private static T Effect<T>(GameObject pool, bool fade) where T : SceneEffectBase, new() {
        GameObject go = Child(pool, typeof(T).Name);
        T effect = go.AddComponent<T>();
        if (fade) {
            Engine.Set(effect, "sprite", go.AddComponent<UISprite>());
            Engine.Set(effect, "speedPerFrame", 0.1f);
        }
        // Every effect starts inactive.
        go.SetActive(false);
        return effect;
    }

    public static GameObject Title() {
        var root = new GameObject("Title");
        root.AddComponent<TitleManager>();
        Child(root, "CommonService").AddComponent<CommonService>();
        SceneChangeButton button = Child(root, "StartButton").AddComponent<SceneChangeButton>();
        // The start button goes to Game with the same out and in effects that the back button uses
        // to leave it.
        Engine.Set(button, "sceneChange.scene", new[] { Scene.Game });
        Engine.Set(button, "sceneChange.out", SceneEffect.FadeOut);
        Engine.Set(button, "sceneChange.in", SceneEffect.InitIn);
        return root;
    }

    /// The Game level: GameManager at its root with BlockGenerator and StagePlayStatus, the paddle,
    /// the counters, the walls and a back button.
    public static GameObject Game(BlockDataSet stage) {
        // The root must be named "GameManager", because SwitchGimmick and Program look the manager
        // up with GameObject.Find under that name.
        var root = new GameObject("GameManager");
        GameManager gameManager = root.AddComponent<GameManager>();
        BlockGenerator generator = root.AddComponent<BlockGenerator>();
        root.AddComponent<StagePlayStatus>();
        Engine.Set(generator, "blockDataSet", stage);

        // Every block shares these drop prefabs, one per tag, each with a Rigidbody2D.
        var drops = new Dictionary<string, GameObject>();
        foreach (string tag in DropTags) {
            drops[tag] = Piece(tag, tag);
            drops[tag].AddComponent<Rigidbody2D>();
        }
        GameObject bullet = Piece("Bullet", "Bullet");
        bullet.AddComponent<Bullet>();
        // The piece is made first because the division block's "division" field needs it.
        GameObject piece = Block<BlockDivisionC>("DivisionPiece", drops);
        GameObject division = Block<BlockDevision>("Division", drops);
        // A division block counts five: itself and the four pieces its four hits leave.
        division.GetComponent<BlockBase>().life = 4;
        Engine.Set(division.GetComponent<BlockDevision>(), "division", piece);
        GameObject attack = Block<BlockAttack>("Attack", drops);
        Engine.Set(attack.GetComponent<BlockAttack>(), "bullet", bullet);
        Engine.Set(generator, "block.normal", Block<Block>("Normal", drops));
        Engine.Set(generator, "block.horizontal", Block<BlockHorizontal>("Horizontal", drops));
        Engine.Set(generator, "block.vertical", Block<BlockVertical>("Vertical", drops));
        Engine.Set(generator, "block.devisionP", division);
        Engine.Set(generator, "block.attack", attack);
        // Unbreakable blocks, bumpers and arrows are bare pieces with a tag but no script of their
        // own.
        Engine.Set(generator, "block.unbreakable", Piece("Unbreakable", "Unbreakable"));
        Engine.Set(generator, "gimmick.bumper", Piece("Bumper", "Bumper"));
        // Warp and Arrow are the only pieces whose colliders are triggers.
        GameObject warp = Piece("Warp", "Warp", true);
        warp.AddComponent<Warp>();
        Engine.Set(generator, "gimmick.warp", warp);
        Engine.Set(generator, "gimmick.arrow", Piece("Arrow", "Arrow", true));
        GameObject switchGimmick = Piece("Switch", "Switch");
        switchGimmick.AddComponent<SwitchGimmick>();
        Engine.Set(generator, "gimmick.switchGimmick", switchGimmick);
        GameObject switchBlock = Piece("SwitchBlock", "SwitchBlock");
        switchBlock.AddComponent<BlockSwitch>();
        Engine.Set(generator, "gimmick.switchBlock", switchBlock);
        Engine.Set(generator, "gimmick.windmmil", Piece("Windmill", "Windmill"));

        GameObject ball = Piece("Ball", "Ball");
        ball.AddComponent<Rigidbody2D>();
        // The ball gets sound before its Ball script, and its speed comes from the same constant
        // as BallManager's.
        Sound(ball).AddComponent<Ball>().speed = BallSpeed;
        GameObject playerBullet = Piece("BulletPlayer", "BulletPlayer");
        // The paddle's bullet has a speed of -5, whereas the attack block's bullet keeps the
        // Bullet component's own speed.
        playerBullet.AddComponent<Bullet>().speed = -5f;

        // The paddle is a child of the root rather than a prefab, at y = -2.5; Program finds it by
        // the name "Bar" to press on it and send contacts.
        GameObject barObject = Child(root, "Bar");
        barObject.tag = "Bar";
        barObject.transform.position = new Vector3(0, -2.5f, 0);
        barObject.AddComponent<Collider2D>();
        barObject.AddComponent<SpriteRenderer>();
        barObject.AddComponent<Animation>();
        Bar bar = Sound(barObject).AddComponent<Bar>();
        Engine.Set(bar, "gameManager", gameManager);
        Engine.Set(bar, "bullet", playerBullet);
        Engine.Set(bar, "ball", ball);
        // "Untagged" keeps this object out of the DropTags test in Program.
        Engine.Set(bar, "emergence", Piece("EmergenceObject", "Untagged"));

        Child(root, "BallManager").AddComponent<BallManager>().ballSpeed = BallSpeed;
        // BallNum and Score each need a TextMesh on their own object: Score.Update reads it from
        // there, and Program's Text reads both.
        GameObject ballNum = Child(root, "BallNum");
        ballNum.AddComponent<TextMesh>();
        ballNum.AddComponent<BallNum>();
        GameObject score = Child(root, "Score");
        score.AddComponent<TextMesh>();
        score.AddComponent<Score>();
        foreach (string wall in new[] { "WallLeft", "WallRight", "WallTop", "DeadLine" }) {
            GameObject w = Child(root, wall);
            // The three walls share the tag "Wall", and only DeadLine keeps its own name as its
            // tag.
            w.tag = wall == "DeadLine" ? "DeadLine" : "Wall";
            w.AddComponent<Collider2D>();
        }
        SceneBackButton back = Child(root, "BackButton").AddComponent<SceneBackButton>();
        Engine.Set(back, "out", SceneEffect.FadeOut);
        Engine.Set(back, "in", SceneEffect.InitIn);
        return root;
    }

    private static GameObject Child(GameObject parent, string name) {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// The piece is an engine prefab with the given tag, a collider (not a trigger unless asked)
    /// and a sprite renderer.
    /// </summary>
    private static GameObject Piece(string name, string tag, bool trigger = false) {
        GameObject go = Engine.Prefab(name);
        go.tag = tag;
        go.AddComponent<Collider2D>().isTrigger = trigger;
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// The AudioSource goes on before SoundPlayer, whose Play fetches it from the same object.
    /// </summary>
    private static GameObject Sound(GameObject go) {
        go.AddComponent<AudioSource>();
        go.AddComponent<SoundPlayer>();
        return go;
    }

    /// <summary>
    /// Every block is tagged "Block" and gets BlockBase with all its item fields set before its own
    /// script T is added. The drops map must hold every DropTags key, or the lookup throws.
    /// </summary>
    private static GameObject Block<T>(string name, Dictionary<string, GameObject> drops) where T : Component, new() {
        GameObject go = Sound(Piece(name, "Block"));
        BlockBase blockBase = go.AddComponent<BlockBase>();
        foreach (string tag in DropTags) {
            Engine.Set(blockBase, "item." + tag.ToLowerInvariant(), drops[tag]);
        }
        go.AddComponent<T>();
        return go;
    }
}
