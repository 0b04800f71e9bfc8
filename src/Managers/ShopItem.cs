/*
 * One shop entry: its price, ammo price and amount, icon, granted weapon, and the ShopSlot set at
 * runtime.
 */
using UnityEngine;
using UnityEngine.UI;
using Weapons;

namespace Managers
{
    [System.Serializable]
    public class ShopItem
    {
        public string name;
        public int price;

        public int ammoPrice;
        public int ammoAmount;
        public Sprite icon;
        /// <summary>
        /// This is Weapons.Weapon, not the Managers.Weapon stats row.
        /// </summary>
        public Weapons.Weapon weapon;
        [HideInInspector]
        public ShopSlot slot;
    }
}
