/*
 * Drives the game from standard input. It registers the scene builders, requests the Menu scene
 * and steps one frame, at the end of which that scene is built. Each non-blank line is echoed and
 * passed to Run as words. An unreadable number, a missing word or a missing object is reported,
 * and the next line is read. PlayerPrefs are written when input ends.
 */
using System;
using System.Globalization;
using System.Linq;
using Managers;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>Loads the Menu scene, then runs frames on the commands read from standard input.</summary>
static class Program
{
    const float FrameTime = 0.02f;

    static void Main()
    {
        // Parsing and printing then use a dot for decimals, so "wait 0.5" reads the same on any
        // machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadSceneAsync("Menu");
        Host.Step(FrameTime);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line);
            try { Run(words); }
            catch (FormatException) { Console.WriteLine($"can't read a number in \"{line}\""); }
            catch (Exception e) when (e is IndexOutOfRangeException || e is NullReferenceException) { Console.WriteLine($"can't do \"{line}\" here"); }
        }
        // Unity saves PlayerPrefs when the game quits.
        PlayerPrefs.Save();
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "play": LoadingManager.Instance.PlayGame(); Host.Step(FrameTime); break;
            case "restart": LoadingManager.Instance.RestartGame(); Host.Step(FrameTime); break;
            case "menu": LoadingManager.Instance.MainMenu(); Host.Step(FrameTime); break;
            case "wait":
                // Seconds become whole frames: "wait 1" gives 1 / 0.02 = 50 steps, and a zero or
                // negative time gives none.
                for (int frames = (int)Math.Round(float.Parse(words[1]) / FrameTime); frames > 0; frames--) Host.Step(FrameTime);
                break;
            case "hit":
                // The index counts active pedestrians in the order Status lists them. An index
                // past the end throws, and Main reports it.
                HumanController human = Object.FindObjectsOfType<HumanController>()[int.Parse(words[1])];
                // The push points from the player to the pedestrian, and words[3] scales it into a
                // velocity.
                Vector3 away = (human.transform.position - Player.position).normalized;
                human.Hit(int.Parse(words[2]), away * float.Parse(words[3]), words[4] == "player");
                break;
            case "carkill": GameManager.Instance.OnCarKill(); break;
            case "pause": GameManager.Instance.SetPause(true); break;
            case "resume": GameManager.Instance.SetPause(false); break;
            case "goto": Player.position = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2])); break;
            case "status": Status(); break;
            default: Console.WriteLine($"unknown command \"{words[0]}\""); break;
        }
    }

    /// <summary>
    /// If no active object is tagged Player, this throws, and Main reports "can't do".
    /// </summary>
    static Transform Player => GameObject.FindGameObjectWithTag("Player").transform;

    static void Status()
    {
        Console.WriteLine($"money {GameManager.Money}");
        // The Menu scene has no GameManager, so only the money line prints there.
        if (GameManager.Instance == null) return;
        Console.WriteLine($"info panel \"{((Text)Scenes.Get(UiManager.Instance, "moneyText")).text}\", mission {MissionManager.Instance.MissionNumber}");
        HumanController[] humans = Object.FindObjectsOfType<HumanController>();
        for (int i = 0; i < humans.Length; i++)
        {
            HumanController h = humans[i];
            Console.WriteLine($"  pedestrian {i} {h.myName} at {h.transform.position} health {h.health}/{h.GetMaxHp()} {(h.IsDead ? "dead" : "alive")} speed {h.GetComponent<NavMeshAgent>().speed}{(h.isMissionTarget ? " mission target" : "")}");
        }
        Console.WriteLine($"trucks {EnemyManager.Instance.TrucksCount}, helicopters {EnemyManager.Instance.HelicoptersCount}");
        // Props come from Scenes.props because FindObjectsOfType skips inactive objects, and those
        // are shown here as off.
        Console.WriteLine("props " + string.Join(", ", Scenes.props.Select(p => $"{p.transform.position} {(p.gameObject.activeSelf ? "on" : "off")}")));
        foreach (ShopSlot slot in Object.FindObjectsOfType<ShopSlot>())
            Console.WriteLine($"  slot {slot.nameText.text}: buy {(slot.buyButton.interactable ? "yes" : "no")}, ammo {(slot.buyAmmoButton.interactable ? "yes" : "no")}");
    }
}
