/*
 * Shows GameManager.Money in its text, first in Start and then whenever UpdateInfoPanel is called,
 * and fires the money animator's Change trigger on demand.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Managers
{
    public class UiManager : MonoBehaviour
    {
        static UiManager instance;
        [SerializeField] Text moneyText;
        [SerializeField] Animator moneyAnimator;

        /// <summary>
        /// The manager is looked up again whenever the cached one is missing or destroyed.
        /// </summary>
        public static UiManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<UiManager>();
                return instance;
            }
        }

        void Start()
        {
            UpdateInfoPanel();
        }

        public void UpdateInfoPanel()
        {
            moneyText.text = GameManager.Money.ToString();
        }

        public void MoneyChangeAnim()
        {
            moneyAnimator.SetTrigger("Change");
        }
    }
}
