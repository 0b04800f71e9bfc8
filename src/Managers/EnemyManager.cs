using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Managers
{
    /// <summary>
    /// Spawns military trucks and helicopters and counts those that still exist.
    /// </summary>
    public class EnemyManager : MonoBehaviour
    {
        static EnemyManager instance;
        [SerializeField] GameObject militaryTruckPrefab;
        [SerializeField] GameObject helicopterPrefab;

        readonly List<GameObject> trucks = new List<GameObject>();
        readonly List<GameObject> helicopters = new List<GameObject>();

        public static EnemyManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<EnemyManager>();
                return instance;
            }
        }

        // A destroyed object compares equal to null, so it is no longer counted.
        public int TrucksCount => trucks.Count(truck => truck != null);
        public int HelicoptersCount => helicopters.Count(helicopter => helicopter != null);

        public void SpawnMilitaryTruck()
        {
            trucks.Add(Instantiate(militaryTruckPrefab));
        }

        public void SpawnHelicopter()
        {
            helicopters.Add(Instantiate(helicopterPrefab));
        }
    }
}
