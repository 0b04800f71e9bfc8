/*
 * Starts scene loads asynchronously and shows an optional loading panel. The play, replay and menu
 * actions each record an event string through LANRIDORFlurry before loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Managers
{
    public class LoadingManager : MonoBehaviour
    {
        static LoadingManager instance;
        public static LoadingManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<LoadingManager>();
                return instance;
            }
        }

        [SerializeField] GameObject loadingPanel;

        /// <summary>
        /// Clears the cache so that, after a scene change, Instance finds the new scene's
        /// LoadingManager instead of the destroyed one.
        /// </summary>
        void OnDestroy()
        {
            instance = null;
        }
        public void LoadSceneAsync(string name)
        {
            SceneManager.LoadSceneAsync(name);
            // The panel is optional; without it the load still starts.
            if (loadingPanel != null) loadingPanel.SetActive(true);
        }

        public void PlayGame()
        {
            LANRIDORFlurry.Instance.pSetEventStr("Tap Play Game MM");
            LANRIDORFlurry.Instance.pSetEventStr("Start Mode Free Mode");
            LoadSceneAsync("Game");
        }

        public void RestartGame()
        {
            LANRIDORFlurry.Instance.pSetEventStr("Tap Replay PW");
            LoadSceneAsync("Game");
        }

        public void MainMenu()
        {
            LANRIDORFlurry.Instance.pSetEventStr("Tap Main Menu PW");
            LoadSceneAsync("Menu");
        }
    }
}
