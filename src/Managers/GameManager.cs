/*
 * Holds the money balance and the rules that, after kills and finished missions, randomly ask
 * EnemyManager to spawn military trucks and helicopters. Money lives in PlayerPrefs, so it
 * persists between sessions. AddMoney refreshes the UI panels and the shop after each change, and
 * Start resets the time scale and starts the game music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Managers
{
    public class GameManager : MonoBehaviour
    {
        static GameManager instance;
        int missionNo = 1;
        /// <summary>
        /// Each read and write goes straight to PlayerPrefs, and the balance reads 0 when no key
        /// exists yet.
        /// </summary>
        public static int Money { get => PlayerPrefs.GetInt("Money", 0); set => PlayerPrefs.SetInt("Money", value); }

        public static GameManager Instance
        {
            get
            {
                // Found with FindObjectOfType once and then cached. It returns null when no
                // GameManager is in the scene.
                if (instance == null)
                    instance = FindObjectOfType<GameManager>();
                return instance;
            }
        }

        private void Start()
        {
            // Time.timeScale is global and outlives scene loads, so a pause left over from before
            // would otherwise freeze this scene.
            Time.timeScale = 1;
            AudioManager.PlayMusic("Game", 0.5f);
        }
        public void OnHumanKill()
        {
            // Spawns only when no truck exists, with a 25% chance for each kill.
            if (EnemyManager.Instance.TrucksCount < 1 && Random.Range(0f, 1f) < 0.25f)
                EnemyManager.Instance.SpawnMilitaryTruck();
        }
        public void OnCarKill()
        {
            // With no truck the chance is 50%. With exactly one truck, a 10% roll adds two more,
            // giving three. Two or more trucks block spawning here.
            if (EnemyManager.Instance.TrucksCount < 1 && Random.Range(0f, 1f) < 0.50f)
                EnemyManager.Instance.SpawnMilitaryTruck();
            else if (EnemyManager.Instance.TrucksCount == 1 && Random.Range(0f, 1f) < 0.10f)
            {
                EnemyManager.Instance.SpawnMilitaryTruck();
                EnemyManager.Instance.SpawnMilitaryTruck();
            }

            if (EnemyManager.Instance.HelicoptersCount < 1 && Random.Range(0f, 1f) < 0.20f)
                EnemyManager.Instance.SpawnHelicopter();
            else if (EnemyManager.Instance.HelicoptersCount == 1 && Random.Range(0f, 1f) < 0.05f)
                EnemyManager.Instance.SpawnHelicopter();
        }
        public void OnMissionStart()
        {

        }

        public void OnMissionDone()
        {
            // Chances rise with MissionManager's mission number. At mission 4, a first truck comes
            // with chance 0.50 + 0.05 × 4 = 0.70, and a first helicopter with 0.25 + 0.04 = 0.29.
            // From mission 11 on, the first truck chance exceeds 1, so a truck always spawns when
            // none exists.
            if (EnemyManager.Instance.TrucksCount < 1 && Random.Range(0f, 1f) < 0.50f + 0.05f * MissionManager.Instance.MissionNumber)
                EnemyManager.Instance.SpawnMilitaryTruck();
            else if (EnemyManager.Instance.TrucksCount == 1 && Random.Range(0f, 1f) < 0.10f + 0.01f * MissionManager.Instance.MissionNumber)
            {
                EnemyManager.Instance.SpawnMilitaryTruck();
                EnemyManager.Instance.SpawnMilitaryTruck();
            }

            if (EnemyManager.Instance.HelicoptersCount < 1 && Random.Range(0f, 1f) < 0.25f + 0.01f * MissionManager.Instance.MissionNumber)
                EnemyManager.Instance.SpawnHelicopter();
            else if (EnemyManager.Instance.HelicoptersCount == 1 && Random.Range(0f, 1f) < 0.05f + 0.005f * MissionManager.Instance.MissionNumber)
                EnemyManager.Instance.SpawnHelicopter();
        }
        public void OnObjectKill()
        {

        }
        public void OnHelicopterKill()
        {

        }
        public void OnTruckKill()
        {

        }
        
        public void OnSoldierKill()
        {

        }

        public void AddMoney(int amount)
        {
            // Clamped at zero: a balance of 30 with amount -50 becomes 0, not -20.
            Money = Mathf.Max(0, Money + amount);

            UiManager.Instance.MoneyChangeAnim();
            UiManager.Instance.UpdateInfoPanel();
            ShopManager.Instance.UpdateShop();

            // The coin sound plays only for gains, not for spending.
            if (amount > 0)
                AudioManager.PlaySound("Coin");
        }

        public void SetPause(bool pause)
        {
            // A scale of 0 halts scaled time and physics steps, and 1 restores normal speed.
            Time.timeScale = pause ? 0.0f : 1.0f;
        }
    }
}
