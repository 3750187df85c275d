// The example host: it plays the engine's part for the game in src/. It builds each scene and prefab as
// the engine's scene files would, with the scripts' fields wired to the objects, runs the frames, and
// takes a player's commands from standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using SensorToolkit;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the engine's part from text: Setup must run before Engine.Load, because Load builds from
/// Engine.scenes and the scripts ask Resources for the prefabs Setup registers.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        // Invariant culture makes Show print numbers such as 1.5 with a dot, as F parses them
        // back.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Setup(args.Contains("--mobile"));
        Engine.Load(0);
        // Each input line is one command; a failing one prints "cannot", the line and the
        // exception's message, and the loop goes on until end of input.
        for (string line; (line = Console.ReadLine()) != null;)
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("cannot " + line + ": " + e.Message); }
    }

    /// <summary>
    /// Fills Engine.scenes in build order, so an index given to Engine.Load or
    /// Application.LoadLevel is a position in this list: 0 is "loading", 4 is "rm_game1".
    /// </summary>
    public static void Setup(bool mobile)
    {
        Application.isMobilePlatform = mobile;
        Application.platform = mobile ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Engine.scenes = new()
        {
            ("loading", () => Obj("loading").AddComponent<loading>()),
            ("GDPR", () => Obj("consent").AddComponent<ConsentScreen>()),
            ("AppodealDemo", () => Obj("ads").AddComponent<ads_loading>()),
            ("rm_name", NameScene),
            ("rm_game1", GameScene),
        };
        // Resources.Add takes a prefab's objects out of Engine.objs, so the prefab itself never
        // wakes or runs frames and survives Load's clearing; only Instantiate copies play.
        Resources.Add(Ufo());
        // The bullet prefab: its Amm tag lets Show list its copies, and its 0.3 by 0.3 box lets
        // overlaps reach its scripts as OnTriggerStay2D.
        var amm = Obj("amm01");
        amm.tag = "Amm";
        var shot = amm.AddComponent<Amm>();
        shot.sp = 3;
        shot.ro = 2;
        amm.AddComponent<Rigidbody2D>();
        amm.AddComponent<BoxCollider2D>().size = new(.3f, .3f);
        Resources.Add(amm);
        // Bare objects registered under these names, so a Resources.Load of either returns them
        // instead of reading a JSON asset.
        Resources.Add(Obj("eff_smok"));
        Resources.Add(Obj("MysticExplosionOrange"));
    }

    /// <summary>
    /// Setting active here wakes nothing, as the object has no parent or scripts yet; scenes wake
    /// only in Engine.Load after the build, and x, y are the offset from the parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool on = true)
    {
        var g = new GameObject(name) { active = on };
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new(x, y);
        return g;
    }

    static Text Label(string name, Transform parent, string text = "", bool on = true)
    {
        var t = Obj(name, parent, on: on).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The tuple order (complete, paReward, btnReward) is the order both scenes deconstruct into;
    /// only the "Reward received" panel starts inactive.
    /// </summary>
    static (GameObject, GameObject, GameObject) Offer(Transform p) =>
        (Label("panel_done", p, "Reward received", false).gameObject, Label("panel_offer", p, "Watch a video for a reward").gameObject,
            Label("btnReward", p, "Watch").gameObject);

    static void Board(Transform p)
    {
        var board = Obj("board", p).AddComponent<LB_Board_Ex>();
        board.board_list = Obj("board_list", board.transform).transform;
        board.txt_list = Label("txt_list", board.board_list).gameObject;
    }

    static void NameScene()
    {
        var canvas = Obj("Canvas").transform;
        var ui = Obj("name", canvas).AddComponent<UI_Name>();
        ui.inputName = Obj("input_name", ui.transform).AddComponent<InputField>();
        ui.panel_load = Label("panel_load", canvas, "Loading...", false).gameObject;
        Obj("sound", canvas).AddComponent<scr_audioMute>().btnMute = new[] { Label("icon_mute", canvas, "muted").gameObject };
        Obj("rate", canvas).AddComponent<Scr_Rate>();
        var reward = Obj("reward", canvas).AddComponent<scr_Reward>();
        (reward.complete, reward.paReward, reward.btnReward) = Offer(reward.transform);
        Board(canvas);
        Obj("banner").AddComponent<ads_banner>();
    }

    static void GameScene()
    {
        var canvas = Obj("Canvas").transform;
        var map = Obj("map");
        map.AddComponent<BoxCollider2D>().size = new(32, 20);
        var control = map.AddComponent<Map_Control>();
        control.player_max = 5;
        control.time_game = 90;
        control.txt_time_game = Label("txt_time", canvas, "1:30");
        var cam = Obj("Main Camera");
        cam.transform.localPosition = new(0, 0, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<FollowTarget>();
        Obj("pool").AddComponent<Pool_Control>();
        // Forty towns on a 10 by 4 grid, 3 units apart across and 5 up, centred on the origin: i =
        // 23 is column 3, row 2, at (-4.5, 2.5).
        for (int i = 0; i < 40; i++)
        {
            var b = Obj("town" + i, null, i % 10 * 3 - 13.5f, i / 10 * 5 - 7.5f);
            b.tag = "Town";
            b.AddComponent<SortingGroup>();
            b.AddComponent<BoxCollider2D>();
            var town = b.AddComponent<Town>();
            // Hit points cycle 5, 10, 15 with i % 3, so town 23 gets 15.
            town.hp = 5 + i % 3 * 5;
            town.shadow = Obj("shadow", b.transform).transform;
            // Only towns with i divisible by 3, 14 of the 40, get a gun; its "Gun" tag is what
            // sensor_rpg filters for.
            if (i % 3 != 0) continue;
            town.gun = Obj("gun", b.transform, 0, .5f);
            town.gun.tag = "Gun";
            town.gun.AddComponent<BoxCollider2D>().size = new(.3f, .3f);
            town.gun.AddComponent<Rpg>();
        }
        var ui = Obj("hud", canvas).AddComponent<UI_Game>();
        ui.txt_lv = Label("txt_lv", ui.transform, "LV1");
        ui.slider_exp = Obj("exp", ui.transform).AddComponent<Slider>();
        ui.txt_score = Label("txt_score", ui.transform, "0");
        ui.slider_power = Obj("power", ui.transform).AddComponent<Slider>();
        var table = Obj("table", canvas).AddComponent<Table>();
        table.top = 5;
        table.info_player_text = Enumerable.Range(1, 5).Select(i => Label("row" + i, table.transform)).ToArray();
        // These names are the keys Do uses: "stick" drives "move", "press atk" and "release atk"
        // reach this button; both register only once woken.
        Obj("move", canvas).AddComponent<UltimateJoystick>().joystickName = "move";
        Obj("atk", canvas).AddComponent<UltimateButton>().buttonName = "atk";
        Label("icon_reward", canvas, "reward").gameObject.AddComponent<scr_showiconreward>();
        // panel_end starts inactive, so the board, reward offer and buttons under it do not wake
        // until the panel is switched on.
        ui.panel_end = Obj("panel_end", canvas, on: false);
        Board(ui.panel_end.transform);
        var reward = Obj("reward", ui.panel_end.transform).AddComponent<ads_reward>();
        (reward.complete, reward.paReward, reward.btnReward) = Offer(reward.transform);
        Label("BtnRetry", ui.panel_end.transform, "Retry");
        Label("BtnExit", ui.panel_end.transform, "Exit");
        Obj("ads").AddComponent<ads_remove>();
    }

    /// <summary>
    /// The player prefab; Engine.Copy points each copy's fields at the copy's own children, so
    /// model_ufo, fire and the sensors never refer back to the prefab.
    /// </summary>
    static GameObject Ufo()
    {
        var p = Obj("Player");
        p.tag = "Player";
        p.AddComponent<CapsuleCollider2D>().size = new(1, .6f);
        var ufo = p.AddComponent<Player_Control>();
        ufo.player_lv = 1;
        ufo.player_exp_max = ufo.player_expup_x_lv = 20;
        ufo.player_power = ufo.player_power_max = 100;
        ufo.player_power_ref = 5;
        ufo.mspeed = 4;
        ufo.eat = 20;
        ufo.model_ufo = Obj("model_ufo", p.transform).AddComponent<SpriteRenderer>().transform;
        ufo.fire = Obj("fire", p.transform);
        ufo.spr_fire = ufo.fire.AddComponent<SpriteRenderer>();
        ufo.spr_fire.enabled = false;
        ufo.spr_shadow = Obj("shadow", p.transform).AddComponent<SpriteRenderer>();
        ufo.txt_name = Label("txt_name", p.transform);
        ufo.sensor_fire = Sensor(p, "sensor_fire", "Town");
        ufo.sensor_rpg = Sensor(p, "sensor_rpg", "Gun");
        ufo.sensor_rpg.SensorRange = 6;
        ufo.sensor_ai = Sensor(p, "sensor_ai");
        return p;
    }

    static RangeSensor2D Sensor(GameObject ufo, string name, params string[] tags)
    {
        var s = Obj(name, ufo.transform).AddComponent<RangeSensor2D>();
        s.TagFilter = tags.Length > 0 ? tags : null;
        return s;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Runs one command chosen by its first word; "wait 1.5" runs Math.Round(1.5 / (1/60)) = 90
    /// frames.
    /// </summary>
    public static void Do(string line)
    {
        var a = line.Split(' ');
        switch (a[0])
        {
            case "wait": Engine.Run(F(a[1])); break;
            case "mouse": Input.mousePosition = new(F(a[1]), F(a[2])); break;
            // A name registered as an UltimateButton is pressed or released there; any other name
            // falls to the next two cases and goes into Input.held for Input.GetButton.
            case "press" or "release" when UltimateButton.all.TryGetValue(a[1], out var button): button.pressed = a[0] == "press"; break;
            case "press": Input.held.Add(a[1]); break;
            case "release": Input.held.Remove(a[1]); break;
            case "stick": (UltimateJoystick.all["move"].horizontal, UltimateJoystick.all["move"].vertical) = (F(a[1]), F(a[2])); break;
            // Everything after "type " is kept, spaces included, and goes into the first
            // InputField found.
            case "type": Object.FindObjectsOfType<InputField>()[0].text = line[5..]; break;
            case "click":
                // Calls a method of the first live script whose class has the given name;
                // GetMethod(string) finds public methods only, so a private or missing one ends in
                // "cannot".
                var script = Object.FindObjectsOfType<MonoBehaviour>().First(m => m.GetType().Name == a[1]);
                script.GetType().GetMethod(a[2]).Invoke(script, null);
                break;
            case "show": Show(); break;
            default: throw new ArgumentException("no such command");
        }
    }

    /// <summary>
    /// Prints the scene name, the active UI under each Canvas, and the tagged objects the main
    /// camera can see.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        foreach (var canvas in Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == "Canvas")) Tree(canvas, "  ");
        if (Camera.main == null) return;
        var view = Camera.main.transform.position;
        foreach (var g in Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.tag is "Player" or "Town" or "Amm"))
        {
            var p = g.transform.position;
            // The view reaches 800 / 2 / 40 = 10 units across and 480 / 2 / 40 = 6 up or down from
            // the camera; anything farther is skipped.
            if (Math.Abs(p.x - view.x) > Camera.width / 2 / Camera.pixelsPerUnit || Math.Abs(p.y - view.y) > Camera.height / 2 / Camera.pixelsPerUnit) continue;
            var ufo = g.GetComponent<Player_Control>();
            // A UFO shows player_name, model_ufo's scale, its sprite's name and "beam" while
            // spr_fire is on; other objects show their own name and scale.
            Console.WriteLine($"{g.tag} {(ufo ? ufo.player_name : g.name)} at {p.x:0.0},{p.y:0.0} size {(ufo ? ufo.model_ufo : g.transform).localScale.x:0.00}"
                + (ufo ? $" {ufo.model_ufo.GetComponent<SpriteRenderer>().sprite?.name}" + (ufo.spr_fire.enabled ? " beam" : "") : ""));
        }
    }

    /// <summary>
    /// Depth first; an inactive child is skipped with its subtree, and a child's value comes from
    /// its Text, else InputField, else Slider.
    /// </summary>
    static void Tree(Transform t, string indent)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            var g = t.GetChild(i).gameObject;
            if (!g.activeSelf) continue;
            var value = g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text ?? g.GetComponent<Slider>()?.value.ToString("0.00");
            Console.WriteLine(indent + g.name + (value == null ? "" : ": " + value));
            Tree(g.transform, indent + "  ");
        }
    }
}
