/*
 * Drives the game end to end through Host commands, frame steps and scene loads, then checks
 * scenes, components, saved prefs and console text against each job. The constructor resets the
 * shared static state before every test: prefs, console capture, held input, mouse position and
 * random seed. Helpers layer on one another: Start loads the first scene, ToName and ToMatch wait
 * or click through to the name scene or a match, and Fly and Eat steer the player's UFO by moving
 * the mouse each frame. Parallel runs are switched off because every test shares that static
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using Board_Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of ../shared/jobs.md, through the example's scenes and prefabs and the frame loop,
// then the rules those jobs rest on.
public class JobTests
{
    /// <summary>
    /// Collects everything written to the console, so tests can check ad and host messages by
    /// substring or by count.
    /// </summary>
    readonly StringWriter screen = new();

    public JobTests()
    {
        // Prefs go to a file in the temp folder and are wiped, so each test starts as a first
        // launch with the consent screen still due.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "ufo-test-prefs.json");
        PlayerPrefs.DeleteAll();
        Console.SetOut(screen);
        Input.held.Clear();
        // In Fly's mapping, 400,240 is the screen point over the camera's position, so the mouse
        // starts at the centre of the view.
        Host.Do("mouse 400 240");
        // A fixed seed makes random draws such as AI names repeat from run to run.
        Random.InitState(3);
    }

    /// <summary>
    /// Runs the commands one after another through Host.Do.
    /// </summary>
    static void Do(params string[] commands) => Array.ForEach(commands, Host.Do);
    static void Start(bool mobile = false) { Host.Setup(mobile); Engine.Load(0); }
    /// <summary>
    /// Six seconds covers the consent frame and the five second ad scene, so the name scene is
    /// loaded when this returns.
    /// </summary>
    static void ToName() { Start(); Do("wait 6"); }
    /// <summary>
    /// Clicking play and waiting two seconds leaves the match scene loaded and its UFOs spawned.
    /// </summary>
    static void ToMatch(bool mobile = false) { Start(mobile); Do("wait 6", "click UI_Name btnPlay", "wait 2"); }
    static T One<T>() => Object.FindObjectsOfType<T>().First();
    /// <summary>
    /// Lists a transform and then all its descendants depth first, parent before children.
    /// </summary>
    static IEnumerable<Transform> Tree(Transform t) => Enumerable.Range(0, t.childCount).SelectMany(i => Tree(t.GetChild(i))).Prepend(t);
    /// <summary>
    /// Matches on the name across every transform found and all of their children, and returns null
    /// when nothing matches.
    /// </summary>
    static GameObject Find(string name) => Object.FindObjectsOfType<Transform>().SelectMany(Tree).FirstOrDefault(t => t.gameObject.name == name)?.gameObject;
    /// <summary>
    /// Skip(1) drops the board_list root itself, so only its active child rows are kept.
    /// </summary>
    static List<Text> BoardRows() => Tree(Find("board_list").transform).Skip(1).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Text>()).ToList();
    static Player_Control Me => Object.FindObjectsOfType<Player_Control>().First(p => !p.ai);
    static List<Player_Control> Ais => Object.FindObjectsOfType<Player_Control>().Where(p => p.ai).ToList();
    /// <summary>
    /// The town whose position is closest to the player's UFO at the moment of the call.
    /// </summary>
    static Town Nearest => Object.FindObjectsOfType<Town>().OrderBy(t => Vector2.Distance(t.transform.position, Me.transform.position)).First();

    // Points the mouse at a place each frame, as a player steering there would.
    static void Fly(Vector2 to, float seconds)
    {
        // Sixty frames of 1/60 s each per second, so 3 seconds is 180 frames, and 1/60f gives
        // exactly one frame.
        for (int i = 0; i < seconds * 60; i++)
        {
            var cam = Camera.main.transform.position;
            // Forty pixels per world unit around the camera, so a target 2 units right of the
            // camera puts the mouse at x 480.
            Input.mousePosition = new(400 + (to.x - cam.x) * 40, 240 + (to.y - cam.y) * 40);
            Engine.Run(1 / 60f);
        }
    }

    /// <summary>
    /// Flies three seconds to the nearest town and beams it, following it for up to ten more
    /// seconds until it is eaten and goes inactive, then releases the beam.
    /// </summary>
    static Town Eat()
    {
        var town = Nearest;
        Fly(town.transform.position, 3);
        Do("press Fire1");
        for (int i = 0; i < 10 && town.gameObject.activeSelf; i++) Fly(town.transform.position, 1);
        Do("release Fire1");
        return town;
    }

    /// <summary>
    /// With the clock at zero, 1.6 s of frames lets the match-end handling run.
    /// </summary>
    static void EndMatch() { Map_Control.In.time_game = 0; Do("wait 1.6"); }

    [Fact]
    public void Job01_ConsentOnFirstStartOnly()
    {
        // The first start shows the consent scene for one frame, then the ad scene, and stores a
        // nonzero result that makes the next start skip consent.
        Start();
        Do("wait 0.017");
        Assert.Equal("GDPR", Application.loadedLevelName);
        Do("wait 0.017");
        Assert.Equal("AppodealDemo", Application.loadedLevelName);
        Assert.NotEqual(0, PlayerPrefs.GetInt("result_gdpr"));
        Start();
        Do("wait 0.017");
        Assert.Equal("AppodealDemo", Application.loadedLevelName);
    }

    [Fact]
    public void Job02_AdsStartThenNameSceneAfterFiveSeconds()
    {
        Start();
        // At 4.9 s the ad scene is still loaded, with ads initialized and one network left out,
        // and by 5.1 s the name scene has replaced it.
        Do("wait 4.9");
        Assert.Equal("AppodealDemo", Application.loadedLevelName);
        Assert.Contains("network left out: smaato", screen.ToString());
        Assert.Contains("initialized: interstitial, banner, rewarded_video", screen.ToString());
        Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO));
        Do("wait 0.2");
        Assert.Equal("rm_name", Application.loadedLevelName);
    }

    [Fact]
    public void Job03_NameIsMadeSavedAndPlayOpensTheMatch()
    {
        ToName();
        var made = PlayerPrefs.GetString("name");
        // A name made from "player" and digits is saved on first visit, and a typed name replaces
        // it and is shown again on the next start.
        Assert.Matches("^player[0-9]+$", made);
        Assert.Equal(made, One<InputField>().text);
        Do("type Ann", "click UI_Name setName", "click UI_Name btnPlay");
        Assert.True(Find("panel_load").activeSelf);
        Do("wait 0.1");
        Assert.Equal("rm_game1", Application.loadedLevelName);
        ToName();
        Assert.Equal("Ann", One<InputField>().text);
    }

    [Fact]
    public void Job04_MatchSpawnsUfosAndTheClockCounts()
    {
        ToMatch();
        Assert.Equal(new Vector2(16, 10), Map_Control.In.Map_Size);
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("Player").Length);
        Assert.Equal(5, Ais.Count);
        Assert.Equal(PlayerPrefs.GetString("name"), Me.player_name);
        Assert.Equal(Me.transform, FollowTarget.In.target);
        // The clock reads 1:29 right after the match loads and 1:05 after 24 s, so it counts down
        // one second per second.
        Assert.Equal("1:29", Map_Control.In.txt_time_game.text);
        Do("wait 24");
        Assert.Equal("1:05", Map_Control.In.txt_time_game.text);
    }

    [Fact]
    public void Job05_UfoFliesToTheMouseAndTheBeamDrainsPower()
    {
        ToMatch();
        var x = Me.transform.position.x;
        Do("mouse 0 240", "wait 1");
        // free is how far the UFO flew left in one second without the beam.
        var free = x - Me.transform.position.x;
        Do("press Fire1", "wait 1");
        // Holding fire for one second drains power to 90, and one second after release it has
        // refilled to 95.
        Assert.Equal(90, Me.player_power, 0.5f);
        // The distance covered in the beamed second is 70 percent of free, so the beam slows
        // flight.
        Assert.Equal(free * .7f, x - free - Me.transform.position.x, 0.05f);
        Do("release Fire1", "wait 1");
        Assert.Equal(95, Me.player_power, 0.5f);
        Do("wait 10");
        // Ten more seconds pin the UFO at x -16, the left limit of a 16 unit wide map, and the
        // level label still reads LV1.
        Assert.Equal(-16, Me.transform.position.x);
        Assert.Equal("LV1", UI_Game.In.txt_lv.text);
    }

    [Fact]
    public void Job05_OnAPhoneTheJoystickAndButtonSteer()
    {
        ToMatch(mobile: true);
        Assert.True(Find("move").activeSelf && Find("atk").activeSelf);
        var x = Me.transform.position.x;
        // On a phone the joystick and the atk button take the place of mouse and Fire1.
        Do("stick 1 0", "press atk", "wait 0.5");
        Assert.True(Me.transform.position.x > x && Me.spr_fire.enabled);
    }

    [Fact]
    public void Job06_BeamedBuildingIsEatenAndTheUfoGrows()
    {
        ToMatch();
        var town = Eat();
        Assert.False(town.gameObject.activeSelf);
        // A building gives experience equal to its hp_max and score equal to twice that, and the
        // UFO model scales by 1 plus score over 2000.
        Assert.Equal(town.hp_max, Me.player_exp);
        Assert.Equal(2 * town.hp_max, Me.player_score);
        Assert.Equal(1 + Me.player_score / 2000, Me.model_ufo.localScale.x);
        // Eats up to six more towns until the level rises, after which the sprite, eat value and
        // maximum power are those of level 2.
        for (int i = 0; i < 6 && Me.player_lv == 1; i++) Eat();
        Assert.Equal("ufo2", Me.model_ufo.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal((30, 110f), (Me.eat, Me.player_power_max));
    }

    [Fact]
    public void Job06_ReleasedBuildingDropsBackAndRegrows()
    {
        ToMatch();
        // A building with hp_max 15 is picked so that 1.5 s of beam lifts and shrinks it without
        // it being eaten.
        var town = Object.FindObjectsOfType<Town>().First(t => t.hp_max == 15);
        var floor = town.transform.position;
        Fly(floor, 4);
        Do("press Fire1", "wait 1.5");
        Assert.True(town.transform.localScale.x < 1 && town.transform.position != floor);
        Do("release Fire1", "wait 2");
        // Two seconds after release it is back at full scale on its starting height within 0.1,
        // with the shadow hidden.
        Assert.Equal((1f, false), (town.transform.localScale.x, town.shadow.gameObject.activeSelf));
        Assert.Equal(floor.y, town.transform.position.y, 0.1f);
    }

    [Fact]
    public void Job06_LevelStopsAtSeven()
    {
        ToMatch();
        // Forcing level 7 with experience to spare checks that eating does not raise the level
        // past 7.
        Me.player_lv = 7;
        Me.player_exp = 100;
        Eat();
        Assert.Equal(7, Me.player_lv);
    }

    [Fact]
    public void Job07_AiUfosHaveDistinctNamesAndPlay()
    {
        Random.InitState(12); // its first draws of names repeat
        ToMatch();
        var names = Ais.Select(p => p.player_name).ToList();
        Assert.Equal(5, names.Distinct().Count());
        Assert.All(Ais, p => Assert.Contains(p.player_name, Scr_GameData.In.List_Names));
        Assert.All(Ais, p => Assert.Equal(p.player_name, p.txt_name.text));
        // After 45 s every AI has moved from its spawn point and at least one has scored.
        var at = Ais.Select(p => p.transform.position).ToList();
        Do("wait 45");
        Assert.All(Ais.Zip(at), p => Assert.NotEqual(p.Second, p.First.transform.position));
        Assert.Contains(Ais, p => p.player_score > 0);
    }

    [Fact]
    public void Job08_HigherLevelBeamDragsAndTakesScore()
    {
        ToMatch();
        var prey = Ais[0];
        Me.player_lv = 2;
        // One frame of beam at level 2, then a lower level AI is put half a unit away; 0.05 s
        // later it has lost 300 score and been pulled within 0.48 units.
        Do("press Fire1", "wait 0.017");
        prey.transform.position = Me.transform.position + new Vector3(.5f, 0);
        Do("wait 0.05");
        Assert.Equal(-300, prey.player_score);
        Assert.True(Vector2.Distance(prey.transform.position, Me.transform.position) < .48f);
        // The pair is put 12 units out on the side away from the player, and one frame later their
        // move targets point away from each other: 4.5 units left and 5 units right.
        var away = new Vector3(Me.transform.position.x > 0 ? -12 : 12, 0);
        Ais[1].transform.position = away;
        Ais[2].transform.position = away + new Vector3(.5f, 0);
        Do("wait 0.017");
        Assert.Equal(away - new Vector3(4.5f, 0), (Vector3)Ais[1].pos_ai_move);
        Assert.Equal(away + new Vector3(5, 0), (Vector3)Ais[2].pos_ai_move);
    }

    [Fact]
    public void Job09_GunsFireHomingRocketsThatCostPower()
    {
        ToMatch();
        var gun = Object.FindObjectsOfType<Rpg>().OrderBy(g => Vector2.Distance(g.transform.position, Me.transform.position)).First();
        var rockets = 0;
        Transform Boom() => Object.FindObjectsOfType<Transform>()
            .FirstOrDefault(t => t.gameObject.name == "MysticExplosionOrange" && Vector2.Distance(t.position, Me.transform.position) < 1);
        // Each frame stores the rocket count, resets power to 5 and holds the UFO 2 units right of
        // the nearest gun, for up to 900 frames or until an explosion appears within one unit of
        // it.
        for (int i = 0; i < 900 && Boom() == null; i++)
        {
            rockets = Object.FindObjectsOfType<Amm>().Length;
            Me.player_power = 5;
            Fly(gun.transform.position + new Vector3(2, 0), 1 / 60f);
        }
        // The hit leaves power at zero or within 0.1 of it, removes one rocket, leaves smoke, and
        // its explosion is gone 2.1 s later.
        Assert.InRange(Me.player_power, 0, 0.1f);
        Assert.Equal(rockets - 1, Object.FindObjectsOfType<Amm>().Length);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "eff_smok");
        var boom = Boom();
        Do("wait 2.1");
        Assert.True(boom == null);
    }

    [Fact]
    public void Job10_RankingListsBestFirstAndBlanksTheRest()
    {
        ToMatch();
        Me.player_score = 50;
        // After 1.5 s the ranking shows the player first with 50, every other row reads zero, and
        // all rows are blank once the match has ended.
        Do("wait 1.5");
        var rows = One<Table>().info_player_text;
        Assert.Equal("50-" + Me.player_name, rows[0].text);
        Assert.All(rows.Skip(1), r => Assert.StartsWith("0-", r.text));
        EndMatch();
        Do("wait 1");
        Assert.All(rows, r => Assert.Equal("", r.text));
    }

    [Fact]
    public void Job11_MatchEndsWhenTheClockRunsOut()
    {
        ToMatch();
        Me.player_score = 40;
        // At 89 s the end panel is still hidden and by 91 s it shows, the score is saved and all
        // Player objects are gone.
        Do("wait 89");
        Assert.False(UI_Game.In.panel_end.activeSelf);
        Do("wait 2");
        Assert.True(UI_Game.In.panel_end.activeSelf);
        Assert.Equal(40, PlayerPrefs.GetInt("score_online"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
    }

    [Fact]
    public void Job11_MatchEndsBelowMinusThousand()
    {
        ToMatch();
        // A score below -1000 ends the match on the next frame and saves that score.
        Me.player_score = -1001;
        Do("wait 0.017");
        Assert.True(UI_Game.In.panel_end.activeSelf);
        Assert.Equal(-1001, PlayerPrefs.GetInt("score_online"));
    }

    [Fact]
    public void Job12_RetryAndExitShowAnInterstitialWhenReady()
    {
        ToMatch();
        var map = Map_Control.In;
        // The first retry shows an interstitial and reloads the match, giving a new Map_Control.
        Do("click UI_Game BtnRetry", "wait 0.1");
        Assert.Contains("[ad] interstitial shown", screen.ToString());
        Assert.True(map != Map_Control.In && Application.loadedLevelName == "rm_game1");
        map = Map_Control.In;
        // The second retry shows no ad but still reloads, and an interstitial is loaded again.
        Do("click UI_Game BtnRetry", "wait 0.1");
        Assert.True(map != Map_Control.In && Appodeal.isLoaded(Appodeal.INTERSTITIAL));
        Do("click UI_Game BtnExit", "wait 0.1");
        // Splitting on the message gives one more part than it has occurrences, so 2 means two
        // interstitials so far.
        Assert.Equal(2, screen.ToString().Split("interstitial shown").Length - 1);
        Assert.Equal("rm_name", Application.loadedLevelName);
        // Play and exit once more still count two ads, and the name scene is back.
        Do("click UI_Name btnPlay", "wait 0.1", "click UI_Game BtnExit", "wait 0.1");
        Assert.Equal(("rm_name", 2, true), (Application.loadedLevelName, screen.ToString().Split("interstitial shown").Length - 1, Appodeal.isLoaded(Appodeal.INTERSTITIAL)));
    }

    [Fact]
    public void Job13_BoardSendsTheScoreAndListsIt()
    {
        ToMatch();
        var me = Me;
        me.player_score = 1234;
        EndMatch();
        var rows = BoardRows();
        // The first active row shows the player's own line in yellow, and a ranked line with the
        // same score follows.
        Assert.Equal(("YOU. :" + me.player_name + " - 1234", Color.yellow), (rows[0].text, rows[0].color));
        Assert.Contains("#1. :" + me.player_name + " - 1234", rows.Select(r => r.text));
        One<LB_Board_Ex>().btnADDScoreMin();
        var min = new List<string>();
        // The score is also sent to BoardMin and comes back as its only entry.
        LB_ManagerBoard.In.getScore("BoardMin", 1, 0, (b, names, scores, ids, ok) => min.AddRange(scores));
        Assert.Equal("1234", min.Single());
    }

    [Fact]
    public void Job13_ZeroScoreIsNotSent()
    {
        ToMatch();
        EndMatch();
        // With a zero score the list stays hidden and the user has no rank on BoardUserMax.
        Assert.False(Find("txt_list").activeSelf);
        var mine = -1;
        LB_ManagerBoard.In.getUUID_Score("BoardUserMax", 0, (b, ranks, names, scores, ids, ok) => mine = ranks.Count);
        Assert.Equal(0, mine);
    }

    [Fact]
    public void Job14_RewardedVideoGrantsTheRewardOnce()
    {
        ToName();
        Do("click scr_Reward watchVideo");
        // The video reward shows the done panel, hides the offer and the button, and stores reward
        // as 1.
        Assert.Equal((true, false, false), (Find("panel_done").activeSelf, Find("panel_offer").activeSelf, Find("btnReward").activeSelf));
        Assert.Equal(1, PlayerPrefs.GetInt("reward"));
        var before = screen.ToString();
        Do("click scr_Reward watchVideo");
        // A second click writes nothing more to the console.
        Assert.Equal(before, screen.ToString());
        Do("click UI_Name btnPlay", "wait 0.1");
        // The reward icon shows in the next match and is gone after a retry, so the reward is used
        // once.
        Assert.True(Find("icon_reward").activeSelf);
        Do("click UI_Game BtnRetry", "wait 0.1");
        Assert.False(Find("icon_reward").activeSelf);
    }

    [Fact]
    public void Job15_MuteIsToggledAndKept()
    {
        ToName();
        // Muting sets volume to 0 and shows the icon, and both hold after a restart; a second
        // click turns sound back on and saves audiom as 0.
        Do("click scr_audioMute btnMuteOn");
        Assert.Equal((true, 0f), (Find("icon_mute").activeSelf, AudioListener.volume));
        ToName();
        Assert.Equal((true, 0f), (Find("icon_mute").activeSelf, AudioListener.volume));
        Do("click scr_audioMute btnMuteOn");
        Assert.Equal((false, 1f, 0), (Find("icon_mute").activeSelf, AudioListener.volume, PlayerPrefs.GetInt("audiom")));
    }

    [Fact]
    public void Job16_RateOpensTheStorePageOfThePlatform()
    {
        ToName();
        // The rate button opens the store page for the current platform, and a different page once
        // the platform is set to iPhone.
        Do("click Scr_Rate btnRate");
        Assert.Contains("open URL https://play.google.com/", screen.ToString());
        Application.platform = RuntimePlatform.IPhonePlayer;
        Do("click Scr_Rate btnRate");
        Assert.Contains("open URL https://itunes.apple.com/", screen.ToString());
    }

    [Fact]
    public void Job17_BannerShowsInTheNameSceneAndHidesInTheMatch()
    {
        ToName();
        // The name scene ends its output with a bottom banner being shown, and entering the match
        // ends it with the banner hidden.
        Assert.EndsWith("banner shown at the bottom\n", screen.ToString());
        Do("click UI_Name btnPlay", "wait 0.1");
        Assert.EndsWith("banner hidden\n", screen.ToString());
    }
}
