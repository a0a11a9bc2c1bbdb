// The engine's part, which Unity plays in the game: builds the scenes that Unity would load from
// its scene files (each with only the objects that its scripts look up), reads commands from
// standard input, forwards clicks, messages and pad input to the scripts, and runs the frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

/// <summary>
/// Static methods drive the whole run. Boot makes the kept GameManager and the prefabs. Do runs
/// each command. When a load is pending, the frame loop clears the scene and calls Build with the
/// scene's name through SceneManager.sceneLoaded. Build then picks one of the scene makers below,
/// which all work through Obj, With and the small helpers at the end.
/// </summary>
public static class Host
{
    /// <summary>
    /// Shop scenes come in this order, and each shop's Menu.Level is the entry after its own, so
    /// the chain runs Cars, Persos, Weapons, Menu. Build takes indexes 0 to 2 as shops and leaves
    /// "Menu" (index 3) to LevelMap.
    /// </summary>
    static readonly string[] chain = { "Cars", "Persos", "Weapons", "Menu" };

    /// <summary>
    /// Commands come one per line until standard input ends; an empty line does nothing.
    /// </summary>
    static void Main()
    {
        Boot();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Echoing only redirected input keeps a piped transcript readable, with each command
            // just above its own output, while typed lines are already on screen.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Do(line);
        }
    }

    /// <summary>Starts afresh: the GameManager with its inspector data, the Resources, then "Cars".</summary>
    public static void Boot()
    {
        // Reset empties the scene, the timers and the pad values, so Boot can start a run again
        // from nothing.
        Engine.Reset();
        // Assigning rather than adding keeps a single handler even if Boot runs more than once.
        SceneManager.sceneLoaded = Build;
        // Prefabs is off here, so the GameManager is in the scene and its Awake runs inside
        // AddComponent. That sets GameManager.me, which Shop reads, and keeps the object across
        // loads.
        var gm = Obj("GameManager").With<GameManager>().GetComponent<GameManager>();
        gm.money = 30000;
        gm.lvl[1] = 150;
        // Everything made until Prefabs is cleared again stays out of the scene: none of it runs
        // or can be found by name, and the scripts get live copies of it through Instantiate.
        Engine.Prefabs = true;
        // The three cars share the prefab name "Car", but each has its own preview object, and all
        // stats start at 1.
        for (int i = 0; i < 3; i++)
            gm.car.Add(new GameManager.item { iam = Obj("Car").With<vehicule>(v => v.player = true).With<Collider>().With<Rigidbody>(), iampresent = Obj("CarPreview" + i), atk = 1, def = 1, speed = 1, nitro = 1 });
        for (int i = 0; i < 2; i++)
        {
            // The same character serves as both the spawned object and the shop preview.
            var perso = Character("Perso" + i);
            gm.perso.Add(new GameManager.item { iam = perso, iampresent = perso });
        }
        gm.weapon.Add(new GameManager.item { iam = Weapon("Missile", false), iampresent = Obj("MissilePreview") });
        gm.weapon.Add(new GameManager.item { iam = Weapon("HomingMissile", true), iampresent = Obj("HomingMissilePreview") });
        // Only the first car, character and weapon are owned at the start.
        gm.car[0].igot = gm.perso[0].igot = gm.weapon[0].igot = true;
        // The end canvas is reached by name through Resources. Its Restart button leads back to
        // the "Cars" shop, and its score label is a child, so the label is copied along with it.
        var end = Obj("Canvas_end").With<Menu>(m => m.Level = "Cars");
        Obj("Restart", parent: end).With<bouton>(b => b.doo = bouton.Do.Golevel);
        Label("EndScore", Txt_Help_gui.Do.score, parent: end);
        Resources.entries["Canvas_end"] = end;
        Resources.entries["DefaultPromoPic"] = new Texture2D { name = "DefaultPromoPic" };
        Engine.Prefabs = false;
        // The scene is built only at the end of the frame that this load runs.
        Do("load Cars");
    }

    static void Build(string scene)
    {
        // IndexOf gives -1 for names not in chain. For "Level7" the rest "7" parses, so the round
        // is on foot. "LevelB" does not parse, so that round is by car, as is a bare "Level",
        // whose rest is empty.
        int shop = Array.IndexOf(chain, scene);
        if (shop >= 0 && shop < 3) Shop(shop);
        else if (scene == "Menu") LevelMap();
        else if (scene.StartsWith("Level")) Round(int.TryParse(scene.Substring(5), out _));
        else Console.WriteLine("no scene " + scene);
    }

    static void Shop(int kind)
    {
        // Kind 0, 1 and 2 are the car, character and weapon shops; kind selects both the list
        // shown and the matching buy flag.
        var items = new[] { GameManager.me.car, GameManager.me.perso, GameManager.me.weapon }[kind];
        Obj("Menu").With<Menu>(m =>
        {
            (m.buy_car, m.buy_perso, m.buy_weapon) = (kind == 0, kind == 1, kind == 2);
            m.create_item = true;
            m.Level = chain[kind + 1];
            // pagecount is the last page index, so three cars give 2.
            m.pagecount = items.Count - 1;
            m.pose = Obj("Pose", new Vector3(0, 0, 5)).transform;
            m.Scale = Vector3.one;
            m.Map = Obj("Map");
            m.son_buy = Sound("BuySound");
            m.son_cant_buy = Sound("CantBuySound");
            m.bt_gauche = Button("Gauche", bouton.Do.Gauche);
            m.bt_droite = Button("Droite", bouton.Do.Droite);
            m.bt_buy = Button("Buy", bouton.Do.Buy);
            m.bt_start = Button("Start", bouton.Do.Golevel);
            m.bt_inapp = Button("Inapp", bouton.Do.Buy_all);
        });
        Label("Money", Txt_Help_gui.Do.Money, "Money ");
        // Adding kind to cost_car steps through the enum, so kind 1 shows the value right after
        // cost_car and kind 2 the one after that.
        Label("Price", Txt_Help_gui.Do.cost_car + kind, "Price ");
        // Boost buttons and sliders exist only in the car shop, because the kind test in the loop
        // condition ends the loop at once for the other two shops.
        for (int i = 0; kind == 0 && i < 4; i++)
        {
            Button("Boost" + i, bouton.Do.Boost, i);
            var slider = Slider("Slider" + i);
            slider.maxValue = 10;
            // With runs the lambda at once, so it sees this pass's i: slider i gets the
            // Slider_Help.Do value numbered i, and its maximum is 10.
            slider.gameObject.With<Slider_Help>(h => { h.doo = (Slider_Help.Do)i; h.slide = slider; });
        }
    }

    static void LevelMap()
    {
        Engine.Prefabs = true;
        // The RectTransform goes in first because AddComponent swaps it in for the Transform with
        // an empty child list, so children attached earlier would be lost. The button and all its
        // children are made while Prefabs is on, so they stay out of the scene and serve only as
        // the Menu's obj_bouton.
        var button = Obj("LevelButton").With<RectTransform>().With<bouton>(b => { b.doo = bouton.Do.GolevelNumber; b.routine = true; });
        var score = Label("Score", parent: button);
        var label = Label("Label", parent: button);
        button.With<Menu_info>(i => { i.obj = score.gameObject; i.cadena = Obj("Lock", parent: button); i.txt_score = score; i.txt_level = label; i.bouto = button.GetComponent<bouton>(); });
        Engine.Prefabs = false;
        Obj("Menu").With<Menu>(m => { m.create_menu = true; m.Level = "Level"; m.obj_bouton = button; m.Map = Obj("Map"); m.txt_loading = Label("Loading"); });
        // The three link buttons take their enum names as object names, so a click command reaches
        // them as Facebook, Tweeter and Garvaro.
        foreach (var link in new[] { bouton.Do.Facebook, bouton.Do.Tweeter, bouton.Do.Garvaro }) Button(link.ToString(), link);
        Obj("Promo").With<RawImage>().With<Promo>(p => { p.defaultMarketUrl = "market://details?id=com.example.default"; p.defaultAdNetwork = "none"; });
        Label("Money", Txt_Help_gui.Do.Money, "Money ");
    }

    // Level1..Level20 on foot, LevelA..LevelD by car.
    static void Round(bool onFoot)
    {
        // Bonus, grenade, explosion and bot are made as prefabs and handed to the GameController
        // below.
        Engine.Prefabs = true;
        var bonus = Obj("Bonus", tag: "bonus").With<Collider>(c => c.isTrigger = true);
        var grenade = Obj("Grenade").With<grenade>().With<Collider>(c => { c.isTrigger = true; c.radius = 0.2f; }).With<Rigidbody>();
        var explosion = Obj("Explosion");
        var bot = Character("Bot");
        Engine.Prefabs = false;
        Obj("Respawn", tag: "Respawn");
        // The finish points sit at x = -30, 0 and 30 (i - 1 gives -1, 0 and 1, times 30), all at z
        // = 30.
        for (int i = 0; i < 3; i++) Obj("Finish" + i, new Vector3(30 * (i - 1), 0, 30), "Finish");
        var points = new[] { Obj("BonusPoint0", new Vector3(10, 0, 10)), Obj("BonusPoint1", new Vector3(-10, 0, 10)) };
        Obj("Spawner0", new Vector3(0, 0, 8)).With<instance_Random>();
        Obj("Spawner1", new Vector3(8, 0, 0)).With<instance_Random>();
        // Fly reads End's position once, when it is built below, so End must already be in place.
        var end = Obj("End", new Vector3(-20, 0, 0)).With<End>().With<Collider>(c => c.isTrigger = true);
        var posOut = Obj("PosOut", new Vector3(3, 0, 0));
        // The exit check sits on the PosOut point with a radius of 1.
        Obj("CheckOut", posOut.transform.position).With<check_if_can_out>().With<Collider>(c => { c.isTrigger = true; c.radius = 1; });
        Obj("KillZone", new Vector3(0, 0, -20)).With<hit>().With<Collider>(c => { c.isTrigger = true; c.radius = 5; });
        Obj("Arrow").With<RectTransform>().With<Image>().With<flechelook>();
        Obj("Rig").With<follow>();
        // Ground gets three materials, and bylvl is set only for rounds on foot.
        Obj("Ground").With<MeshRenderer>().With<matbylvl>(m => { m.mat = new[] { "Grass", "Sand", "Snow" }.Select(n => new Material { name = n }).ToArray(); m.bylvl = onFoot; });
        Obj("Fly").With<Fly>(f => f.targetPosition = end.transform.position);
        Label("Score", Txt_Help_gui.Do.score);
        Obj("GameController").With<GameController>(g =>
        {
            // There are three pad slots, and a player character reads the slot at its iam, so iam
            // must stay between 0 and 2.
            g.inpot = Enumerable.Range(0, 3).Select(_ => new GameController.control()).ToList();
            (g.create_player, g.create_car, g.is_on) = (onFoot, !onFoot, !onFoot);
            g.bot_nombre = 3;
            g.bot = new[] { bot };
            (g.obj_bonus, g.bonus, g.objend, g.Grenade, g.explosion) = (new[] { bonus }, points, end, grenade, explosion);
            g.sprite = new[] { new Sprite { name = "Nitro" }, new Sprite { name = "Shield" } };
            g.bt_boost = Obj("BoostButton").With<ETCButton>().GetComponent<ETCButton>();
            (g.son_take_bonus, g.son_push_bonus) = (Sound("TakeBonusSound"), Sound("PushBonusSound"));
            (g.menu_player, g.pos_out, g.player) = (Obj("MenuPlayer"), posOut, Obj("Player"));
            // The Player object starts hidden, so its scripts and colliders don't run and tag
            // searches skip it until something shows it.
            g.player.SetActive(false);
            (g.cam_car, g.cam_player, g.cam) = (Obj("CamCar"), Obj("CamPlayer"), Obj("Cam").With<AutoCam>());
            (g.Control_car, g.Control_enter, g.Control_player) = (Obj("ControlCar"), Obj("ControlEnter"), Obj("ControlPlayer"));
            (g.slid1, g.slid2) = (Slider("Life1"), Slider("Life2"));
        });
    }

    // The character and bot prefab: the Animator's idle and attack states run `start`.
    static GameObject Character(string name)
    {
        // Players and bots both carry the tag "Player", because Basic_anim looks for targets by
        // its own tag and then sorts them by their bot flag.
        var body = Obj(name, tag: "Player").With<Basic_anim>().With<Collider>().With<Rigidbody>().With<Animator>(a =>
        {
            a.states.Add(new Animator.State { name = "idle", behaviours = { new start { iam = Basic_anim.Imake.idle, make_start = Basic_anim.EMenuMode.move } } });
            // The attack state lasts 0.6 seconds; its start behaviour is given stop on entry, move
            // on exit, an after of 0.2, and resest_onetime.
            a.states.Add(new Animator.State { name = "attack", length = 0.6f, behaviours = { new start { iam = Basic_anim.Imake.attack, make_start = Basic_anim.EMenuMode.stop, make_exit = Basic_anim.EMenuMode.move, after = 0.2f, resest_onetime = true } } });
        });
        // The physics loop skips pairs that share a root, so the sword never hits its own body.
        Obj("Sword", new Vector3(0, 0, 1), parent: body).With<sword>().With<Collider>(c => { c.isTrigger = true; c.radius = 0.75f; });
        return body;
    }

    static GameObject Weapon(string name, bool homing)
    {
        // The plain missile is solid and has a Rigidbody, so it gets OnCollisionEnter on contact;
        // the homing one is a trigger and gets trigger messages instead.
        var weapon = Obj(name).With<Collider>(c => { c.isTrigger = homing; c.radius = 0.25f; }).With<Rigidbody>();
        // obj points at the missile's own object. Instantiate redirects such a reference to the
        // copy, so each fired missile refers to itself.
        return weapon.With<Missile>(m => { m.speed = 20; m.homming = homing; m.obj = weapon; });
    }

    static GameObject Obj(string name, Vector3 at = default, string tag = "Untagged", GameObject parent = null)
    {
        // The parent is set before the position, so `at` is a world position even for a child.
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.position = at;
        return g;
    }

    /// <summary>
    /// This extension returns the object so that calls chain. On an object in the scene,
    /// AddComponent has already run Awake before set fills the fields, so Awake sees defaults;
    /// Start, which comes in a later frame, sees them filled.
    /// </summary>
    static GameObject With<T>(this GameObject g, Action<T> set = null) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return g;
    }

    static Text Label(string name, Txt_Help_gui.Do doo = Txt_Help_gui.Do.nothing, string str = "", GameObject parent = null)
    {
        var g = Obj(name, parent: parent).With<Text>();
        // Only labels with a job get a Txt_Help_gui; plain labels stay bare Text.
        if (doo != Txt_Help_gui.Do.nothing) g.With<Txt_Help_gui>(t => { t.doo = doo; t.str = str; });
        return g.GetComponent<Text>();
    }

    static GameObject Button(string name, bouton.Do doo, int type = 0) => Obj(name).With<bouton>(b => { b.doo = doo; b.type = type; });
    static AudioSource Sound(string name) => Obj(name).With<AudioSource>().GetComponent<AudioSource>();
    static Slider Slider(string name) => Obj(name).With<Slider>().GetComponent<Slider>();

    /// <summary>Runs one command: load, wait, click, send, set, move, pad or show.</summary>
    public static void Do(string line)
    {
        // Words are split on spaces with empties dropped. A missing word throws, and the catch
        // below prints it, so a bad command never ends the run.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.FirstOrDefault())
            {
                case null: break;
                case "load": Application.LoadLevel(w[1]); Engine.Run(0); break;
                // "wait 0" still runs one frame, because Run runs at least one.
                case "wait": Engine.Run(Number(w[1])); break;
                case "click":
                    // As Unity's EventSystem: to the object's active, enabled handlers.
                    var target = Find(w[1]);
                    // Handlers are gathered once, before any call, so a handler that the
                    // pointer-down disables still gets the pointer-up.
                    var handlers = target.GetComponents<Behaviour>().Where(h => h.enabled && target.activeInHierarchy).ToList();
                    handlers.OfType<IPointerDownHandler>().ToList().ForEach(h => h.OnPointerDown(new PointerEventData()));
                    handlers.OfType<IPointerUpHandler>().ToList().ForEach(h => h.OnPointerUp(new PointerEventData()));
                    break;
                // Without a fourth word the message goes with null. "3" goes as an int and "2.5"
                // as a float, so the receiver's parameter type decides which overload runs.
                case "send": Find(w[1]).SendMessage(w[2], w.Length < 4 ? null : int.TryParse(w[3], out var n) ? n : (object)Number(w[3])); break;
                case "set":
                    // The first public field with that name wins, searched in component order,
                    // which starts with the Transform.
                    var (part, field) = Find(w[1]).GetComponents<Component>().SelectMany(c => c.GetType().GetFields().Select(f => (c, f))).FirstOrDefault(x => x.f.Name == w[2]);
                    if (field == null) throw new ArgumentException("no field " + w[2]);
                    // Enums are parsed by name and other values converted with the invariant
                    // culture; a field holding an object can't be set this way, and the error is
                    // printed.
                    field.SetValue(part, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, w[3]) : Convert.ChangeType(w[3], field.FieldType, CultureInfo.InvariantCulture));
                    break;
                // These are world coordinates; the position setter converts them for a child.
                case "move": Find(w[1]).transform.position = new Vector3(Number(w[2]), Number(w[3]), Number(w[4])); break;
                case "pad": Input.Set(w[1], Number(w[2])); break;
                case "show": Show(w.Length > 1 ? Find(w[1]) : null); break;
                default: Console.WriteLine("unknown command " + w[0] + ": load, wait, click, send, set, move, pad or show"); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error in '" + line + "': " + e.Message);
        }
    }

    /// <summary>
    /// The invariant culture keeps "0.5" a half whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    /// <summary>
    /// Only live scene objects are searched, in creation order, so prefabs are never found and the
    /// first of two objects with the same name wins.
    /// </summary>
    static GameObject Find(string name) => Engine.Scene.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object " + name);

    // Without an object: the texts, sliders and images in view. With one: its place and its components' public fields.
    static void Show(GameObject target)
    {
        if (target == null)
        {
            // Only enabled components on active objects are listed. The switch tries Text, Slider,
            // Image and RawImage in that order, and anything else, or a RawImage without a
            // texture, prints nothing.
            foreach (var b in Engine.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Behaviour>()).Where(b => b.enabled))
            {
                var shown = b switch { Text t => t.text, Slider s => s.value + " of " + s.maxValue, Image => "(image)", RawImage r => r.texture?.name, _ => null };
                if (!string.IsNullOrEmpty(shown)) Console.WriteLine(b.name + ": " + shown);
            }
            return;
        }
        Console.WriteLine(target.name + " at " + target.transform.position + " turned " + target.transform.eulerAngles + (target.activeInHierarchy ? "" : " (hidden)"));
        foreach (var c in target.GetComponents<Component>())
            Console.WriteLine("  " + c.GetType().Name + string.Concat(c.GetType().GetFields().Select(f => " " + f.Name + "=" + (f.GetValue(c) is UnityEngine.Object o ? o.name : f.GetValue(c)))));
    }
}
