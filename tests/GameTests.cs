/*
 * Runs the game's scenes headlessly under xUnit, advancing the engine by fixed frames through
 * Host.Step instead of real time. The static constructor points player prefs at a fresh temporary
 * file and registers the scenes before any test runs. Play and OpenMenu bring the world into a
 * known scene, and Output captures what a call writes to the console so that audio and coin
 * messages can be asserted. Each test then drives managers and pedestrians directly and checks
 * money, missions, fear, pause, prop switching, audio and shop state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Managers;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One class, so that the tests, which share the engine's one world, run one at a time.
public class GameTests
{
    /// <summary>
    /// Length of one simulated frame in seconds, so Wait(1) is 50 steps.
    /// </summary>
    const float Frame = 0.02f;

    static GameTests()
    {
        // The file is deleted so that each run starts without prefs left by an earlier run.
        string prefs = Path.Combine(Path.GetTempPath(), "city-game-tests-prefs.txt");
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Scenes.Register();
    }

    static void Wait(float seconds)
    {
        // The step count is rounded, so Wait(2.1f) takes 105 steps, and any wait below half a
        // frame takes none.
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Host.Step(Frame);
    }

    static void OpenMenu()
    {
        SceneManager.LoadSceneAsync("Menu");
        // The scene loads asynchronously, so two frames pass before its objects are looked up.
        Wait(2 * Frame);
    }

    static void Play()
    {
        OpenMenu();
        LoadingManager.Instance.PlayGame();
        Wait(2 * Frame);
    }

    static HumanController[] Humans => Object.FindObjectsOfType<HumanController>();
    /// <summary>
    /// Single throws unless exactly one living mission target exists.
    /// </summary>
    static HumanController Target => Humans.Single(h => h.isMissionTarget && !h.IsDead);
    static float Speed(HumanController human) => human.GetComponent<NavMeshAgent>().speed;

    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void MenuStoresTheSheetsAndMakesOneLocation()
    {
        OpenMenu();
        // The loading panel starts hidden, and the menu has already written the default sheet
        // values checked below.
        Assert.False(((GameObject)Scenes.Get(Object.FindObjectOfType<MenuManager>(), "loadingPanel")).activeSelf);
        Assert.Equal(100f, PlayerPrefs.GetFloat("Humanhealth", 0));
        Assert.Equal(12f, PlayerPrefs.GetFloat("herofligh", 0));
        LoadingManager.Instance.PlayGame();
        Wait(Frame);
        LoadingManager.Instance.MainMenu();
        Wait(2 * Frame);
        // After going to play and back to the menu, only one TrafficManager exists.
        Assert.Single(Object.FindObjectsOfType<TrafficManager>());
    }

    [Fact]
    public void ButtonsLoadTheSceneTheyName()
    {
        Play();
        GameManager first = GameManager.Instance;
        Assert.True(first != null);
        LoadingManager.Instance.RestartGame();
        Wait(Frame);
        // A destroyed engine object compares equal to null, so this shows that restarting replaced
        // the old GameManager.
        Assert.True(first == null && GameManager.Instance != null);
        LoadingManager.Instance.MainMenu();
        Wait(Frame);
        Assert.True(GameManager.Instance == null && Object.FindObjectOfType<MenuManager>() != null);
    }

    [Fact]
    public void PedestriansWalkBetweenWaypointsAtTheirSpeed()
    {
        Play();
        HumanController human = Humans[0];
        Assert.Equal(3f, Speed(human));
        Assert.Equal(2f, Speed(Target));
        Assert.Equal(50, Target.GetMaxHp());
        var reached = new HashSet<Vector3>();
        for (int i = 0; i < 1000; i++)
        {
            Host.Step(Frame);
            Vector3 at = human.transform.position;
            // A position counts as a waypoint only when x and z are exact multiples of 20; the
            // 1000 steps cover 20 seconds.
            if (at.x % 20 == 0 && at.z % 20 == 0) reached.Add(at);
        }
        Assert.True(reached.Count >= 2);
    }

    [Fact]
    public void PlayerKillPaysAndTheBodyGoes()
    {
        Play();
        HumanController human = Humans[0];
        int money = GameManager.Money;
        human.Hit(1000, new Vector3(0, 0, 3), true);
        // A kill by the player pays 10, and the money text shows the new total.
        Assert.Equal(money + 10, GameManager.Money);
        Assert.Equal((money + 10).ToString(), ((Text)Scenes.Get(UiManager.Instance, "moneyText")).text);
        human.Hit(1000, new Vector3(0, 0, 3), true);
        // Hitting the already dead body pays nothing more.
        Assert.Equal(money + 10, GameManager.Money);
        Wait(20);
        Assert.True(human == null);
        // After 20 seconds the body is destroyed and dropped from the ObjectsManager list.
        Assert.DoesNotContain(human, (List<DestructableObject>)Scenes.Get(Object.FindObjectOfType<ObjectsManager>(), "objects"));
    }

    [Fact]
    public void OnlyThePlayerCompletesAMission()
    {
        Play();
        HumanController target = Target;
        int money = GameManager.Money;
        target.Hit(1000, new Vector3(), false);
        // A hit that is not from the player leaves the target at its full 50 health.
        Assert.Equal(50, target.health);
        target.Hit(1000, new Vector3(), true);
        // The player's kill pays 100, moves to mission 2 and picks a different target.
        Assert.Equal(money + 100, GameManager.Money);
        Assert.Equal(2, MissionManager.Instance.MissionNumber);
        Assert.NotSame(target, Target);
    }

    [Fact]
    public void ADeathFrightensTheOthersFor20Seconds()
    {
        Play();
        // One second of walking first gives humans[1] a direction to compare against.
        Wait(1);
        HumanController[] humans = Humans;
        Vector3 forward = humans[1].transform.forward;
        humans[0].Hit(1000, new Vector3(), false);
        Wait(Frame);
        Assert.All(humans.Skip(1), h => Assert.Equal(5f, Speed(h)));
        // Fright sets speed 5 and turns the walker round, so the dot product of old and new
        // forward is negative.
        Assert.True(Vector3.Dot(forward, humans[1].transform.forward) < 0);
        Wait(21);
        Assert.Equal(3f, Speed(humans[1]));
    }

    [Fact]
    public void MoneyStopsAtZeroAndLateMissionsAlwaysBringATruck()
    {
        Play();
        // Subtracting more than the balance leaves 0 and prints no Coin sound.
        Assert.DoesNotContain("Coin", Output(() => GameManager.Instance.AddMoney(-GameManager.Money - 50)));
        Assert.Equal(0, GameManager.Money);
        Assert.Contains("Coin", Output(() => GameManager.Instance.AddMoney(5)));
        while (MissionManager.Instance.MissionNumber < 10) Target.Hit(1000, new Vector3(), true);
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
            if (t.gameObject.name.StartsWith("MilitaryTruck")) Object.Destroy(t.gameObject);
        // Destroy takes effect after the frame, so one frame passes before the truck count is
        // read.
        Wait(Frame);
        Assert.Equal(0, EnemyManager.Instance.TrucksCount);
        Target.Hit(1000, new Vector3(), true);
        Assert.Equal(1, EnemyManager.Instance.TrucksCount);
    }

    [Fact]
    public void PauseFreezesThePedestrians()
    {
        Play();
        Transform human = Humans[0].transform;
        GameManager.Instance.SetPause(true);
        Vector3 before = human.position;
        Wait(1);
        // While paused, a second of frames leaves the pedestrian exactly in place.
        Assert.Equal(before, human.position);
        GameManager.Instance.SetPause(false);
        Wait(1);
        Assert.NotEqual(before, human.position);
    }

    [Fact]
    public void PropsFarFromThePlayerAreSwitchedOff()
    {
        Play();
        DestructableObject far = Scenes.props.Last();
        // The last registered prop starts switched off and the first on; moving the player onto it
        // switches it on within 2.1 seconds.
        Assert.False(far.gameObject.activeSelf);
        Assert.True(Scenes.props[0].gameObject.activeSelf);
        GameObject.FindGameObjectWithTag("Player").transform.position = far.transform.position;
        Wait(2.1f);
        Assert.True(far.gameObject.activeSelf);
    }

    [Fact]
    public void AudioKeepsTheMusicAndDropsWhatItCannotPlay()
    {
        Play();
        Assert.Equal("", Output(() => AudioManager.PlayMusic("Game")));
        string coins = Output(() => { for (int i = 0; i < 9; i++) AudioManager.PlaySound("Coin"); });
        // Nine coin requests print eight coin sounds.
        Assert.Equal(8, coins.Split("Coin").Length - 1);
        string unknown = Output(() => AudioManager.PlaySound("Nothing"));
        Assert.Contains("[error]", unknown);
        Assert.DoesNotContain("[sound]", unknown);
        Object.Destroy(Object.FindObjectOfType<AudioManager>().gameObject);
        Wait(Frame);
        new GameObject("Placed").AddComponent<AudioManager>();
        // A newly placed AudioManager takes over after the first one is destroyed.
        Assert.Contains("Coin on Placed", Output(() => AudioManager.PlaySound("Coin")));
    }

    [Fact]
    public void ShopSlotShowsWhatTheMoneyBuys()
    {
        Play();
        GameManager.Instance.AddMoney(-GameManager.Money);
        ShopSlot pistol = Object.FindObjectsOfType<ShopSlot>().Single(s => s.nameText.text == "Pistol");
        GameManager.Instance.AddMoney(49);
        // At 49 the pistol cannot be bought but its ammo can; at 50 the buy button turns on.
        Assert.False(pistol.buyButton.interactable);
        Assert.True(pistol.buyAmmoButton.interactable);
        GameManager.Instance.AddMoney(1);
        Assert.True(pistol.buyButton.interactable);
    }
}
