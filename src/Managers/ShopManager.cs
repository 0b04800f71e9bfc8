/*
 * Runs the shop. Start gives each item its stored price, or keeps the inspector's price when none
 * is stored, and a labelled slot. UpdateShop then enables each slot's buttons by comparing prices
 * with GameManager.Money. UpdateShop reads item.slot, so it works only after Start has made the
 * slots.
 */
using UnityEngine;

namespace Managers
{
    public class ShopManager : MonoBehaviour
    {
        static ShopManager instance;
        [SerializeField] ShopSlot slotPrefab;
        [SerializeField] ShopItem[] items;

        public static ShopManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<ShopManager>();
                return instance;
            }
        }

        void Start()
        {
            foreach (ShopItem item in items)
            {
                // The weapons sheet's price wins over the inspector's, which stays the default.
                item.price = PlayerPrefs.GetInt(item.name + "price", item.price);
                item.slot = Instantiate(slotPrefab);
                item.slot.nameText.text = item.name;
            }

            UpdateShop();
        }

        public void UpdateShop()
        {
            foreach (ShopItem item in items)
            {
                // Equal money is enough: 40 buys the Pistol at 40 and its ammo at 10.
                item.slot.buyButton.interactable = GameManager.Money >= item.price;
                item.slot.buyAmmoButton.interactable = GameManager.Money >= item.ammoPrice;
            }
        }
    }
}
