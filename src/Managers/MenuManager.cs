/*
 * Declares serializable rows for weapon, car, player and enemy stats, and a menu component that
 * fills them from spreadsheets once GBNHZinit calls back. While enabled, the menu shows its
 * loading panel and listens through OnAdsLoaded. That callback reads four sheets through
 * LANRIDORCloud.ReadSheet and writes each field into PlayerPrefs, so later scenes can read the
 * values. The menu also keeps one Location object alive across scene loads.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;

namespace Managers
{
    [Serializable]
    public class Weapon
    {
        public string name;
        public float attackrate;
        public int ammo;
        public float damage;
        public float attackrange;
        public int price;
    }

    [Serializable]
    public class Car
    {
        public string name;
        public float speed;
        public float steerangle;
        public float hits;
        public int reward;
        public int missionreward;
    }

    [Serializable]
    public class PlayerChar
    {
        public float health;
        public float runspeed;
        public float flightspeed;
    }

    [Serializable]
    public class Enemies
    {
        public string name;
        public float damage;
        public float health;
        public float speed;
        public float attackrate;
        public float attackrange;
        public int reward;
        public int missionreward;
    }

    public class MenuManager : MonoBehaviour
    {
        [SerializeField] GameObject loadingPanel;
        [SerializeField] GameObject locationPrefab;
        public Weapon[] weapons;

        public Car[] cars;

        public PlayerChar[] playerChar;
        public Enemies[] enemies;

        private void Start()
        {
            // The first copy is kept with DontDestroyOnLoad, so the tag check stops a second copy
            // when the menu scene loads again.
            if (GameObject.FindGameObjectWithTag("Location") == null) DontDestroyOnLoad(Instantiate(locationPrefab));
        }
        private void OnEnable()
        {
            loadingPanel.SetActive(true);
            GBNHZinit.AddOnLoadListener(OnAdsLoaded);
            AudioManager.PlayMusic("Menu", 1f);
        }

        private void OnDisable()
        {
            // Removing the listener keeps a disabled or destroyed menu from getting the load
            // callback.
            GBNHZinit.RemoveOnLoadListener(OnAdsLoaded);
        }

        void OnAdsLoaded(bool ok)
        {
            // Hides the panel first, then reads every sheet on this callback and pushes all rows
            // to PlayerPrefs before returning.
            loadingPanel.SetActive(false);
            string spreadsheetId = "YOUR_SPREADSHEET_ID";
            weapons = LANRIDORCloud.ReadSheet<Weapon>(spreadsheetId, "weapons");
            cars = LANRIDORCloud.ReadSheet<Car>(spreadsheetId, "cars");
            playerChar = LANRIDORCloud.ReadSheet<PlayerChar>(spreadsheetId, "player");
            enemies = LANRIDORCloud.ReadSheet<Enemies>(spreadsheetId, "enemies");
            PushAll();

        }

        /// <summary>
        /// Keys join the row name and the field name; for example, a weapon named Rifle stores its
        /// damage under Rifledamage. Player rows use fixed keys, so with several rows the last
        /// row's values remain. Save writes everything out at the end.
        /// </summary>
        void PushAll()
        {
            foreach (Weapon weap in weapons)
            {
                PlayerPrefs.SetFloat(weap.name + "attackrate", weap.attackrate);
                PlayerPrefs.SetInt(weap.name + "ammo", weap.ammo);
                PlayerPrefs.SetFloat(weap.name + "damage", weap.damage);
                PlayerPrefs.SetFloat(weap.name + "attackrange", weap.attackrange);
                PlayerPrefs.SetInt(weap.name + "price", weap.price);
            }
            foreach (Car car in cars)
            {
                PlayerPrefs.SetFloat(car.name + "speed", car.speed);
                PlayerPrefs.SetFloat(car.name + "steerangle", car.steerangle);
                PlayerPrefs.SetFloat(car.name + "hits", car.hits);
                PlayerPrefs.SetInt(car.name + "reward", car.reward);
                PlayerPrefs.SetInt(car.name + "missionreward", car.missionreward);
            }
            foreach (PlayerChar hero in playerChar)
            {
                PlayerPrefs.SetFloat("herohealth", hero.health);
                PlayerPrefs.SetFloat("herorun", hero.runspeed);
                PlayerPrefs.SetFloat("herofligh", hero.flightspeed);
            }
            foreach (Enemies en in enemies)
            {
                PlayerPrefs.SetFloat(en.name + "damage", en.damage);
                PlayerPrefs.SetFloat(en.name + "health", en.health);
                PlayerPrefs.SetFloat(en.name + "speed", en.speed);
                PlayerPrefs.SetFloat(en.name + "attackrate", en.attackrate);
                PlayerPrefs.SetFloat(en.name + "attackrange", en.attackrange);
                PlayerPrefs.SetInt(en.name + "reward", en.reward);
                PlayerPrefs.SetInt(en.name + "missionreward", en.missionreward);
            }
            PlayerPrefs.Save();
        }
    }
}

public class Mission
{
    public ITargetable target;
}
