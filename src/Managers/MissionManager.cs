using UnityEngine;

namespace Managers
{
    /// <summary>
    /// Runs the missions one after another, each with a pedestrian spawned as its target.
    /// </summary>
    public class MissionManager : MonoBehaviour
    {
        static MissionManager instance;
        [SerializeField] HumanController targetPrefab;

        Mission mission;

        public int MissionNumber { get; private set; } = 1;

        public static MissionManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<MissionManager>();
                return instance;
            }
        }

        void Start()
        {
            StartMission();
        }

        void StartMission()
        {
            // Set before the target's Start, which shows its map icon.
            HumanController target = Instantiate(targetPrefab);
            target.isMissionTarget = true;

            mission = new Mission { target = target };
            GameManager.Instance.OnMissionStart();
        }

        public void OnMissionTargetKill()
        {
            GameManager.Instance.AddMoney(((HumanController)mission.target).missionReward);
            // Called while MissionNumber is still the number of the mission just done.
            GameManager.Instance.OnMissionDone();

            MissionNumber++;
            StartMission();
        }
    }
}
