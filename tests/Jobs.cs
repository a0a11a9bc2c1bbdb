/*
 * Tests the example game by passing command strings to Host.Do and checking the scene that
 * results. Run captures everything written to the console while its commands execute, so a test
 * can assert on logged lines such as LoadLevel, OpenURL, Sound and DrawLine. Other assertions read
 * the live scene through Engine.Scene and through the static GameManager.me and
 * GameController.Instance. The tests swap Console.Out and HttpClient.DefaultProxy and share these
 * statics, so parallel execution is turned off for the whole assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots the example afresh and drives a job with its commands.
public class Jobs
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so Host.Boot runs before each test.
    /// </summary>
    public Jobs() => Host.Boot();

    /// <summary>
    /// Console.Out is redirected only while these commands run, so the string holds just their
    /// output. The commands run in the order given. The finally block restores the old writer even
    /// if a command throws, so later tests still write to the real console.
    /// </summary>
    static string Run(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { foreach (var command in commands) Host.Do(command); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// First throws when no object has the name, which fails the test at that point. Has is the
    /// check that does not throw. If several objects share a name, the first one found is used.
    /// </summary>
    static GameObject Find(string name) => Engine.Scene.First(g => g.name == name);
    static bool Has(string name) => Engine.Scene.Any(g => g.name == name);
    static GameManager Data => GameManager.me;
    static GameController Game => GameController.Instance;
    /// <summary>
    /// The list is rebuilt on every read, so after a wait it reflects the bots that are currently
    /// in the scene.
    /// </summary>
    static Basic_anim[] Bots => Engine.Scene.Select(g => g.GetComponent<Basic_anim>()).Where(b => b != null && b.bot).ToArray();

    [Fact]
    public void LevelMapOpensEachLevelAfterTheOneBefore()
    {
        Run("load Menu", "wait 0.5");
        Assert.Equal(200, Engine.Scene.Count(g => g.GetComponent<Menu_info>() != null));
        Assert.Equal("150", Find("1").GetComponent<Menu_info>().txt_score.text);
        Assert.True(Find("2").GetComponent<bouton>().enabled);
        Assert.Equal("", Find("2").GetComponent<Menu_info>().txt_score.text);
        Assert.False(Find("3").GetComponent<bouton>().enabled);
        Assert.True(Find("3").GetComponent<Menu_info>().cadena.activeInHierarchy);
    }

    [Fact]
    public void OpenLevelButtonLoadsItsLevelAndLockedOneDoesNothing()
    {
        Run("load Menu", "wait 0.5");
        // Clicking the locked level must log no LoadLevel line. The open level logs LoadLevel
        // Level2 and records 2 in inlevel. The stub loads the scene at the end of the frame, so
        // create_player is checked only after a further wait.
        Assert.DoesNotContain("LoadLevel", Run("click 3"));
        Assert.Contains("LoadLevel Level2", Run("click 2"));
        Assert.Equal(2, Data.inlevel);
        Assert.False(Find("Map").activeInHierarchy);
        Assert.Equal("Loading", Find("Loading").GetComponent<Text>().text);
        Run("wait 0.1");
        Assert.True(Game.create_player);
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        Run("load Menu", "wait 0.1");
        // All three clicks share one Run call, so their OpenURL lines end up in a single string.
        var output = Run("click Facebook", "click Tweeter", "click Garvaro");
        Assert.Contains("OpenURL https://www.facebook.com/", output);
        Assert.Contains("OpenURL https://twitter.com/", output);
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer", output);
    }

    [Fact]
    public void PromoShowsTheServersOffer()
    {
        // Port 0 lets the OS pick a free port. The listener then serves as the HTTP proxy for the
        // game's requests, so each request gets this body whatever host it names. Each connection
        // is read once, up to 4096 bytes, and then closed. The loop accepts again for later
        // requests. Because the body is ASCII, its Length equals its byte count in Content-Length.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var body = "0###market://details?id=offer###pics.example/offer.png###net###1###games";
        _ = Task.Run(async () =>
        {
            while (true)
            {
                using var client = await server.AcceptTcpClientAsync();
                var stream = client.GetStream();
                await stream.ReadAsync(new byte[4096]).AsTask();
                await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}"));
            }
        });
        var proxy = HttpClient.DefaultProxy;
        // The proxy is set before the commands run, because WWW starts its request as soon as it
        // is constructed.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try { Run("load Menu", "wait 0.2"); }
        finally { HttpClient.DefaultProxy = proxy; server.Stop(); }
        Assert.Equal("http://pics.example/offer.png", Find("Promo").GetComponent<RawImage>().texture.name);
        Assert.Contains("OpenURL market://details?id=offer", Run("click Promo"));
    }

    [Fact]
    public void PromoFallsBackToItsDefaultsWithoutNetwork()
    {
        Run("load Menu", "wait 0.2");
        Assert.Equal("DefaultPromoPic", Find("Promo").GetComponent<RawImage>().texture.name);
        Assert.Contains("OpenURL market://details?id=com.example.default", Run("click Promo"));
    }

    [Fact]
    public void ShopPagesThroughItemsAndShowsThem()
    {
        Run("wait 0.5");
        Assert.False(Find("Gauche").activeInHierarchy);
        Run("click Droite", "wait 0.1", "click Droite", "wait 0.5");
        Assert.Equal(1, Data.incar);
        // The final 3 is the number of decimal places compared.
        Assert.Equal(-15, Find("Map").transform.position.x, 3);
        Assert.True(Has("CarPreview1(Clone)") && !Has("CarPreview0(Clone)"));
        Run("click Droite", "wait 0.1");
        Assert.False(Find("Droite").activeInHierarchy);
        Run("load Persos", "wait 1");
        var preview = Find("Perso0(Clone)");
        // The yaw is sampled twice, 0.5 s apart, to show that the preview keeps turning while its
        // position stays at (0, 0, 5).
        var turn = preview.transform.eulerAngles.y;
        Run("wait 0.5");
        Assert.NotEqual(turn, preview.transform.eulerAngles.y);
        Assert.Equal("(0.00, 0.00, 5.00)", preview.transform.position.ToString());
    }

    [Fact]
    public void BuyingSpendsCostTimesPage()
    {
        // Money starts at 30000 (see BoostStopsAtTen), so buying the 10000 item on page 1 leaves
        // 20000.
        Run("wait 0.5", "click Droite", "wait 0.6");
        Assert.Equal("Price 10000", Find("Price").GetComponent<Text>().text);
        Run("click Buy", "wait 0.1");
        Assert.True(Data.car[1].igot);
        Assert.Equal("Money 20000", Find("Money").GetComponent<Text>().text);
        Assert.True(Find("Start").activeInHierarchy);
        Assert.False(Find("Buy").activeInHierarchy);
        Assert.Equal("", Find("Price").GetComponent<Text>().text);
    }

    [Fact]
    public void BuyingWithTooLittleMoneyChangesNothing()
    {
        // If the page-2 item costs twice as much, 20000, then 19999 is one short. The test expects
        // the refusal sound and no change to money or ownership.
        Run("wait 0.5", "click Droite", "wait 0.6", "click Droite", "wait 0.6", "set GameManager money 19999");
        Assert.Contains("Sound CantBuySound", Run("click Buy"));
        Assert.False(Data.car[2].igot);
        Assert.Equal(19999, Data.money);
        Assert.True(Find("Buy").activeInHierarchy);
    }

    [Fact]
    public void BoostRaisesTheCarsStatShownBySlider()
    {
        // Money falls from 30000 to 20000, and Slider2 mirrors the new speed of 2.
        Run("click Boost2", "wait 0.1");
        Assert.Equal(2, Data.car[0].speed);
        Assert.Equal(20000, Data.money);
        Assert.Equal(2, Find("Slider2").GetComponent<Slider>().value);
    }

    [Fact]
    public void BoostStopsAtTen()
    {
        // nitro is set straight to the cap, so the boost is refused and money stays at 30000.
        Data.car[0].nitro = 10;
        Assert.Contains("Sound CantBuySound", Run("click Boost3"));
        Assert.Equal(10, Data.car[0].nitro);
        Assert.Equal(30000, Data.money);
    }

    [Fact]
    public void BuyAllShowsWithBillingAndBuysNothing()
    {
        Run("wait 0.1");
        Assert.True(Find("Inapp").activeInHierarchy);
        // The expected log line shows that the purchase goes unfulfilled, so money and car
        // ownership stay as they were.
        Assert.Contains("new.all not bought", Run("click Inapp", "wait 0.1"));
        Assert.Equal(30000, Data.money);
        Assert.False(Data.car[1].igot);
    }

    [Fact]
    public void StartGoesOnToTheNextShop()
    {
        Assert.Contains("LoadLevel Persos", Run("click Start"));
        Run("wait 0.1");
        Assert.True(Menu.me.buy_perso);
    }

    [Fact]
    public void RoundSpawnsPlayerAndBotsAndEndsAfterAMinute()
    {
        // Bots appear over time: one after 0.2 s and two after another 1.5 s. ready stays false
        // until the player is moved far away to (500, 0, 500). MenuPlayer is expected to be
        // visible at that moment and hidden 0.1 s later, after which Restart logs LoadLevel Cars.
        Run("load Level1", "wait 0.2");
        Assert.Equal("(0.00, 0.00, 0.00)", Find("Perso").transform.position.ToString());
        Assert.Single(Bots);
        Run("wait 1.5");
        Assert.Equal(2, Bots.Length);
        Assert.False(Game.ready);
        Run("move Perso 500 0 500", "wait 1");
        Assert.Equal(3, Bots.Length);
        Assert.True(Game.ready);
        Run("wait 59.9");
        Assert.True(Find("MenuPlayer").activeInHierarchy);
        Run("wait 0.1");
        Assert.False(Find("MenuPlayer").activeInHierarchy);
        Assert.Contains("LoadLevel Cars", Run("click Restart"));
    }

    [Fact]
    public void PadsAreReadAndStartSpawnsAFreePadsCharacter()
    {
        // The pad commands set named inputs: L_YAxis_1 is read into inpot[1], and pressing Start_2
        // adds a second Perso.
        Run("load Level1", "wait 0.3", "pad L_YAxis_1 -1", "pad Start_2 1", "wait 0.1");
        Assert.Equal(-1, Game.inpot[1].LeftStickY);
        Assert.Equal(2, Engine.Scene.Count(g => g.name == "Perso"));
        Assert.Equal(2, Game.ani1.iam);
    }

    [Fact]
    public void CharactersWalkAttackThrowFireAndBotsChase()
    {
        Run("load Level1", "wait 2.7", "pad L_XAxis_1 1", "wait 1", "pad L_XAxis_1 0");
        var perso = Find("Perso");
        // Holding L_XAxis_1 at 1 for 1 s should carry Perso to x ≈ 3, facing +x. For the direction
        // (1, 0, 0) the stub's LookRotation gives atan2(1, 0) = 90 degrees of yaw. A precision of
        // 1 allows ±0.05.
        Assert.Equal(3, perso.transform.position.x, 1);
        Assert.Equal(90, perso.transform.eulerAngles.y, 1);
        var bot = Bots[0];
        var far = Vector3.Distance(bot.transform.position, perso.transform.position);
        Run("pad A_1 1", "wait 0.3", "pad A_1 0");
        Assert.True(Engine.Scene.First(g => g.name == "Sword" && g.transform.root == perso.transform).GetComponent<sword>().ready);
        Assert.True(Vector3.Distance(bot.transform.position, perso.transform.position) < far);
        Run("pad B_1 1", "pad X_1 1", "wait 0.1");
        Assert.Equal(perso.transform, Find("Grenade(Clone)").transform.parent);
        var missile = Find("Missile(Clone)").GetComponent<Missile>();
        Assert.Equal(perso.GetComponent<Basic_anim>(), missile.mono);
        // The missile's target must be the bot nearest to Perso, with exactly one missile in the
        // scene.
        Assert.Equal(Bots.OrderBy(b => Vector3.Distance(b.transform.position, perso.transform.position)).First().gameObject, missile.target);
        Assert.Single(Engine.Scene, g => g.name == "Missile(Clone)");
        // The bot is placed 1.5 units along +z from Perso, and 0.4 s later it should be attacking,
        // taking the player's life to 11, which Life1 mirrors.
        bot.transform.position = perso.transform.position + new Vector3(0, 0, 1.5f);
        Run("wait 0.4");
        Assert.Equal("attack", bot.make);
        Assert.Equal(11, Game.ani1.life);
        Assert.Equal(11, Find("Life1").GetComponent<Slider>().value);
    }

    [Fact]
    public void SwordKillOfABotGivesPointsLifeAndANewBot()
    {
        Run("load Level1", "wait 2.7", "pad A_1 1", "wait 0.1");
        var bot = Bots[0];
        // With life 1 and the bot standing in front while the sword is out, one hit should kill
        // it. Assert.False(bot) relies on Object's conversion to bool, which in Unity is false
        // once the object is destroyed.
        bot.life = 1;
        bot.transform.position = new Vector3(0, 0, 1.5f);
        Run("wait 0.2");
        Assert.False(bot);
        Assert.InRange(Game.score, 88, 120);
        Assert.Equal(14, Game.ani1.life);
        // After 3.1 s the killed bot has been replaced, bringing the count back to 3.
        Run("wait 3.1");
        Assert.Equal(3, Bots.Length);
    }

    [Fact]
    public void MissilesHurtOtherTagsOnly()
    {
        Run("load Level1", "wait 2.7");
        var bot = Bots[0];
        // The bot is 6 units ahead. A weapon-0 missile leaves its life at 3 and disappears, while
        // weapon 1 takes it to 2. Once weapon 0's prefab carries the bot's tag, its missile causes
        // no damage and stays in the scene.
        bot.transform.position = new Vector3(0, 0, 6);
        Run("pad X_1 1", "wait 0.3", "pad X_1 0");
        Assert.Equal(3, bot.life);
        Assert.False(Has("Missile(Clone)"));
        Run("set GameManager inweapon 1", "wait 0.1", "pad X_1 1", "wait 0.3", "pad X_1 0");
        Assert.Equal(2, bot.life);
        Assert.True(Has("HomingMissile(Clone)"));
        Data.weapon[0].iam.tag = bot.tag;
        Run("set GameManager inweapon 0", "wait 0.1", "pad X_1 1", "wait 0.3");
        Assert.Equal(2, bot.life);
        Assert.True(Has("Missile(Clone)"));
    }

    [Fact]
    public void GrenadeAndKillZoneKillBots()
    {
        Run("load Level1", "wait 2.7", "pad B_1 1", "wait 0.5", "move Perso 500 0 500", "wait 2.7");
        var bots = Bots;
        // One bot goes to the grenade, one to KillZone and one far away. Only the first two must
        // die, and the player's life ends at 16.
        bots[0].transform.position = Find("Grenade(Clone)").transform.position;
        bots[1].transform.position = Find("KillZone").transform.position;
        bots[2].transform.position = new Vector3(-500, 0, -500);
        Run("wait 0.2");
        Assert.False(bots[0] || bots[1]);
        Assert.Equal(16, Game.ani1.life);
    }

    [Fact]
    public void PlayersDeathEndsTheRoundOnce()
    {
        Run("load Level1", "wait 0.3", "send Perso takedmg 11");
        Assert.True(Find("MenuPlayer").activeInHierarchy);
        // Extra damage after death must not open a second end screen. Exactly one Canvas_end clone
        // is expected, and MenuPlayer is hidden again.
        Run("send Perso takedmg 1", "send Perso takedmg 1");
        Assert.False(Find("MenuPlayer").activeInHierarchy);
        Assert.Single(Engine.Scene, g => g.name == "Canvas_end(Clone)");
    }

    [Fact]
    public void CarTakesBonusForBoostAndPoints()
    {
        Run("load LevelA", "wait 0.3");
        Assert.Equal(2, Engine.Scene.Count(g => g.name == "Bonus(Clone)"));
        // Driving onto the bonus at (0, 0, 8) logs TakeBonusSound, raises the score and enables
        // the boost button with one of Game.sprite's sprites, leaving one bonus in the scene.
        Assert.Contains("Sound TakeBonusSound", Run("move Car 0 0 8", "wait 0.1"));
        Assert.InRange(Game.score, 100, 249);
        var button = Find("BoostButton").GetComponent<ETCButton>();
        Assert.True(button.activated && button.visible);
        Assert.Contains(button.normalSprite, Game.sprite);
        Assert.Single(Engine.Scene, g => g.name == "Bonus(Clone)");
    }

    [Fact]
    public void GoalScoresMovesAndGuidesTheArrow()
    {
        Run("load LevelA", "wait 0.3");
        // The query is lazy, so each Assert.Contains re-reads the current bonus positions.
        var points = Game.bonus.Select(b => b.transform.position.ToString());
        Assert.Contains(Find("End").transform.position.ToString(), points);
        Run("send GameController addscore");
        Assert.InRange(Game.score, 77, 110);
        Assert.Contains(Find("End").transform.position.ToString(), points);
        // With End moved to (10, 0, 0) the arrow is expected at 270 degrees about z. Driving the
        // car there logs " i'am on". Once End is destroyed, the arrow image is disabled.
        Run("move End 10 0 0", "wait 0.1");
        Assert.Equal(270, Find("Arrow").transform.eulerAngles.z, 1);
        Assert.Contains(" i'am on", Run("move Car 10 0 0", "wait 0.1"));
        UnityEngine.Object.Destroy(Find("End"));
        Run("wait 0.1");
        Assert.False(Find("Arrow").GetComponent<Image>().enabled);
    }

    [Fact]
    public void CarExitPlacesThePlayerAtPosOutUnlessBlocked()
    {
        // At (3, 0, 0) ControlEnter stays hidden, and at (10, 0, -10) it shows. ChangeCam then
        // swaps control to Player at PosOut along with its camera and controls, and a second
        // ChangeCam swaps back to the car.
        Run("load LevelA", "wait 0.3", "move Car 3 0 0", "wait 0.1");
        Assert.False(Find("ControlEnter").activeInHierarchy);
        Run("move Car 10 0 -10", "wait 0.1");
        Assert.True(Find("ControlEnter").activeInHierarchy);
        Run("send GameController ChangeCam");
        Assert.False(Game.is_on);
        Assert.Equal(Find("Player"), Game.ControlledObject);
        Assert.Equal(Find("PosOut").transform.position.ToString(), Find("Player").transform.position.ToString());
        Assert.True(Find("ControlPlayer").activeInHierarchy && Find("CamPlayer").activeInHierarchy);
        Assert.False(Find("ControlCar").activeInHierarchy || Find("CamCar").activeInHierarchy);
        Run("wait 0.1", "send GameController ChangeCam");
        Assert.True(Game.is_on);
        Assert.Equal(Find("Car"), Game.ControlledObject);
    }

    [Fact]
    public void CamerasFollowTheControlledObject()
    {
        // Rig is expected to follow x and z with y held at 0, while Cam follows the full position,
        // including y = 3.
        Run("load Level1", "set GameController rand true", "wait 0.3", "move Perso 5 3 -2", "wait 0.1");
        Assert.Equal("(5.00, 0.00, -2.00)", Find("Rig").transform.position.ToString());
        Assert.Equal("(5.00, 3.00, -2.00)", Find("Cam").transform.position.ToString());
    }

    [Fact]
    public void GroundFollowsTheLevelAndScoreIsShown()
    {
        // Level 4 is expected to put the Sand material on the ground.
        Run("set GameManager inlevel 4", "load Level4", "wait 0.1");
        Assert.Equal("Sand", Find("Ground").GetComponent<Renderer>().material.name);
        Run("send GameController addscore", "wait 0.1");
        Assert.Equal(Game.score.ToString(), Find("Score").GetComponent<Text>().text);
    }

    [Fact]
    public void FlyDrawsTheLineToItsTargetInDebug()
    {
        Run("load Level1", "wait 0.1");
        Assert.DoesNotContain("DrawLine", Run("send Fly UpdateMove"));
        // UpdateMove draws only while debug is true, from the origin to (-20, 0, 0).
        Assert.Contains("DrawLine (0.00, 0.00, 0.00) -> (-20.00, 0.00, 0.00)", Run("set Fly debug true", "send Fly UpdateMove"));
    }

    [Fact]
    public void LevelNumbersLoadTheirScenes()
    {
        // The pairs sit at range edges: 21 and 50 map to LevelA, and 150 and 200 map to LevelD.
        foreach (var (level, scene) in new[] { (20, "Level20"), (21, "LevelA"), (50, "LevelA"), (51, "LevelB"), (100, "LevelC"), (150, "LevelD"), (200, "LevelD") })
        {
            Run("load Menu");
            // The newline after the name keeps a longer name such as Level200 from satisfying the
            // check for Level20.
            Assert.Contains("LoadLevel " + scene + "\n", Run("send Menu GolevelNumber " + level));
        }
    }
}
