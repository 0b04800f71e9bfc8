/*
 * Builds the game's objects in code. Register makes the prefabs once, inside Host.Prefab so they
 * stay outside every scene, and hands Menu and Game to SceneManager, which runs the matching
 * builder when a load completes. Every component comes from Add, which sets named fields by
 * reflection before any Awake. Objects made for a prefab or during a scene build get no messages
 * until later. Game also refills props, which Program reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Managers;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part: the prefabs and the Menu and Game scenes, made in code from the game's classes as
/// their scene files would hold them, fields set as the inspector would. Art is left out.
/// </summary>
public static class Scenes
{
    static GameObject location, militaryTruck, helicopter;
    static HumanController target;
    static ShopSlot slot;

    /// <summary>The Game scene's street props, the far one last.</summary>
    public static readonly List<DestructableObject> props = new List<DestructableObject>();

    public static void Register()
    {
        // Makes nine waypoints on a 3 by 3 grid, at x and z of 0, 20 and 40, all children of the
        // location.
        location = Host.Prefab(() =>
        {
            GameObject go = new GameObject("Location") { tag = "Location" };
            var waypoints = new List<Transform>();
            for (int x = 0; x <= 40; x += 20)
                for (int z = 0; z <= 40; z += 20)
                {
                    Transform waypoint = new GameObject("Waypoint").transform;
                    waypoint.position = new Vector3(x, 0, z);
                    waypoint.parent = go.transform;
                    waypoints.Add(waypoint);
                }
            Add<TrafficManager>(go, ("humanWaypoints", waypoints.ToArray()));
            return go;
        });
        // The mission target walks at speed 2, and healthMax and missionReward are set as
        // inspector values.
        target = Host.Prefab(() => Human("VIP", new Vector3(40, 0, 30), 2, ("healthMax", 50), ("missionReward", 100)));
        militaryTruck = Host.Prefab(() => new GameObject("MilitaryTruck"));
        helicopter = Host.Prefab(() => new GameObject("Helicopter"));
        slot = Host.Prefab(() =>
        {
            GameObject go = new GameObject("ShopSlot");
            // The text and both buttons sit on the slot's own object, so all three ShopSlot fields
            // refer to it.
            return Add<ShopSlot>(go, ("nameText", go.AddComponent<Text>()), ("buyButton", go.AddComponent<Button>()), ("buyAmmoButton", go.AddComponent<Button>()));
        });
        SceneManager.builders["Menu"] = Menu;
        SceneManager.builders["Game"] = Game;
    }

    public static void Menu()
    {
        GameObject panel = new GameObject("LoadingPanel");
        // The Menu's loading and menu managers share one loading panel.
        Add<LoadingManager>(new GameObject("LoadingManager"), ("loadingPanel", panel));
        Add<MenuManager>(new GameObject("MenuManager"), ("loadingPanel", panel), ("locationPrefab", location));
    }

    public static void Game()
    {
        GameObject panel = new GameObject("LoadingPanel");
        // In the Game scene the loading panel starts hidden, unlike the Menu's.
        panel.SetActive(false);
        Add<LoadingManager>(new GameObject("LoadingManager"), ("loadingPanel", panel));
        Add<GameManager>(new GameObject("GameManager"));
        Add<UiManager>(new GameObject("UiManager"), ("moneyText", new GameObject("MoneyText").AddComponent<Text>()), ("moneyAnimator", new GameObject("Money").AddComponent<Animator>()));
        Add<ShopManager>(new GameObject("ShopManager"), ("slotPrefab", slot), ("items", new[]
        {
            new ShopItem { name = "Pistol", price = 40, ammoPrice = 10, ammoAmount = 12 },
            new ShopItem { name = "Rifle", price = 120, ammoPrice = 30, ammoAmount = 30 },
        }));
        Add<EnemyManager>(new GameObject("EnemyManager"), ("militaryTruckPrefab", militaryTruck), ("helicopterPrefab", helicopter));
        Add<MissionManager>(new GameObject("MissionManager"), ("targetPrefab", target));
        Add<ObjectsManager>(new GameObject("ObjectsManager"));
        // The player starts at the centre of the waypoint grid.
        new GameObject("Player") { tag = "Player" }.transform.position = new Vector3(20, 0, 20);
        foreach (Vector3 position in new[] { new Vector3(0, 0, 5), new Vector3(20, 0, 25), new Vector3(40, 0, 10) })
            Human("Human", position, 3.5f);
        // Earlier props were destroyed along with their scene, so the list starts over on each
        // Game load.
        props.Clear();
        foreach (Vector3 position in new[] { new Vector3(10, 0, 10), new Vector3(30, 0, 30), new Vector3(150, 0, 0) })
        {
            DestructableObject prop = Add<DestructableObject>(new GameObject("Prop"));
            prop.transform.position = position;
            props.Add(prop);
        }
    }

    /// <summary>A pedestrian with its inspector speed and an inactive map icon.</summary>
    static HumanController Human(string name, Vector3 position, float speed, params (string, object)[] fields)
    {
        // Fields are set first, so myName, position, agent speed and the icon set below override
        // any values passed in.
        HumanController human = Add<HumanController>(new GameObject(name), fields);
        human.myName = name;
        human.transform.position = position;
        human.GetComponent<NavMeshAgent>().speed = speed;
        human.gameObject.AddComponent<Collider>();
        human.mapIconTarget = new GameObject("MapIcon");
        human.mapIconTarget.SetActive(false);
        human.mapIconTarget.transform.parent = human.transform;
        return human;
    }

    static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        // A name that T lacks gives a null FieldInfo and throws. A value of the wrong type throws
        // from SetValue.
        foreach (var field in fields) Field(typeof(T), field.name).SetValue(component, field.value);
        return component;
    }

    /// <summary>Reads a field as the inspector shows it, private ones too.</summary>
    public static object Get(object component, string field) => Field(component.GetType(), field).GetValue(component);

    /// <summary>
    /// Public fields of base classes are found, such as Bot's healthMax on HumanController, but
    /// private fields of base classes are not.
    /// </summary>
    static FieldInfo Field(Type type, string name) => type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
}
